// Stand-in for RoR2's Artifact of Vengeance invasion: PerformInvasion (hooked, static) spawns for each
// player with a body an evil copy: the master prefab registered for the player's body prefab (an AI
// master, e.g. the "<body>SurvivorMonsterMaster" a character pack adds), on the Monster team, as a boss,
// holding the player's items plus the Invading Doppelganger item, 20 m from the player in a direction
// drawn from the invasion's generator.
using System.Linq;
using RoR2.ContentManagement;
using UnityEngine;

namespace RoR2.Artifacts
{
    public partial class DoppelgangerInvasionManager : global::UnityEngine.MonoBehaviour
    {
        public const float SpawnDistance = 20f;

        public static void PerformInvasion(global::RoR2.Xoroshiro128Plus rng) => On.RoR2.Artifacts.DoppelgangerInvasionManager.PerformInvasion_Chain(rng => PerformInvasionBody(rng))(rng);
        private static void PerformInvasionBody(global::RoR2.Xoroshiro128Plus rng)
        {
            foreach (PlayerCharacterMasterController player in PlayerCharacterMasterController.instances.ToArray())
                if (player && player.master) CreateDoppelganger(player.master, rng);
        }

        // The AI master prefab made for the body: one whose bodyPrefab is it and that no player controls
        private static GameObject FindAiMasterForBody(GameObject bodyPrefab) =>
            ContentManager.masterPrefabs.FirstOrDefault(m => m && m.GetComponent<PlayerCharacterMasterController>() == null
                && m.GetComponent<CharacterMaster>() is CharacterMaster master && master.bodyPrefab == bodyPrefab);

        private static void CreateDoppelganger(CharacterMaster source, Xoroshiro128Plus rng)
        {
            CharacterBody sourceBody = source.GetBody();
            GameObject masterPrefab = FindAiMasterForBody(source.bodyPrefab);
            if (sourceBody == null || masterPrefab == null || DirectorCore.instance == null) return;

            float angle = rng.RangeFloat(0f, 360f) * Mathf.Deg2Rad;
            var card = ScriptableObject.CreateInstance<CharacterSpawnCard>();
            card.prefab = masterPrefab;
            var request = new DirectorSpawnRequest(card, new DirectorPlacementRule
            {
                placementMode = DirectorPlacementRule.PlacementMode.Direct,
                position = sourceBody.transform.position + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * SpawnDistance,
            }, rng)
            {
                teamIndexOverride = TeamIndex.Monster,
                ignoreTeamMemberLimit = true,
            };
            GameObject spawned = DirectorCore.instance.TrySpawnObject(request);
            CharacterMaster doppelganger = spawned ? spawned.GetComponent<CharacterMaster>() : null;
            if (doppelganger == null) return;

            Inventory inventory = doppelganger.inventory;
            if (inventory)
            {
                if (source.inventory) inventory.CopyItemsFrom(source.inventory);
                inventory.GiveItem(RoR2Content.Items.InvadingDoppelganger);
            }
            doppelganger.isBoss = true;
        }
    }
}
