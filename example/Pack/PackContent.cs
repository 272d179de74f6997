// The pack's content besides its survivors, made at load through the framework's calls for packs: an item
// (Weighted Clothing: its update reports the count each body wears), an equipment (Senzu Bean: full health
// and ki, a voice line, an effect and a green screen tint for a second), the survivors' Ki Blast
// projectiles, the item displays of their models, and its listeners on the framework's delegates (a
// scouter on the HUD reads the last enemy hit, the others report pack events).
using System.Collections.Generic;
using System.Linq;
using NS_ZenbeVex;
using RoR2;
using RoR2.ContentManagement;
using RoR2.Projectile;
using StandIn;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

namespace Example.Pack
{
    public static class PackContent
    {
        /// <summary>
        /// This is counted down by Update using Time.deltaTime. When the count reaches zero, the
        /// colour grade ends and the tint object is destroyed.
        /// </summary>
        public const float TintSeconds = 1f;

        public static ItemDef WeightedClothing { get; private set; }
        public static EquipmentDef SenzuBean { get; private set; }
        public static GameObject SenzuEffect { get; private set; }

        /// <summary>
        /// This holds the last Weighted Clothing count reported for each body, so the update
        /// callback reports only changes. ResetRunValues empties it.
        /// </summary>
        private static readonly Dictionary<CharacterBody, int> s_clothingWorn = new Dictionary<CharacterBody, int>();
        /// <summary>
        /// This holds every scouter Text added to a HUD. An entry compares equal to null once its
        /// HUD is destroyed, so SetScouters skips such entries and AddScouter prunes them.
        /// </summary>
        private static readonly List<Text> s_scouters = new List<Text>();
        private static GameObject s_tintPrefab;
        /// <summary>
        /// This is the single live tint instance. Each Senzu Bean use replaces it.
        /// </summary>
        private static GameObject s_tint;
        /// <summary>
        /// Seconds left before the tint ends; zero or less means no tint is running, and Update
        /// then only ticks the colour grade.
        /// </summary>
        private static float s_tintLeft;

        /// <summary>
        /// All pack events go into the registration's shared Events list, which PackPlugin's Awake
        /// clears before registering anything.
        /// </summary>
        private static void Report(string packEvent) => SaiyanRegistration.Events.Add(packEvent);

        // After the survivors are registered, in the pack's Awake (before the game builds its catalogs)
        public static void Register(params SaiyanRegistration[] survivors)
        {
            WeightedClothing = ScriptableObject.CreateInstance<ItemDef>();
            WeightedClothing.name = "WeightedClothing";
            WeightedClothing.nameToken = "ITEM_WEIGHTEDCLOTHING_NAME";
            WeightedClothing.tier = ItemTier.Tier1;
            // OnWeightedClothingUpdate is handed over with the item. Its signature takes the body
            // and that body's stack count.
            MainPlugin.s_customItemManager.RegisterCustomItem(WeightedClothing, OnWeightedClothingUpdate);

            SenzuBean = ScriptableObject.CreateInstance<EquipmentDef>();
            SenzuBean.name = "SenzuBean";
            SenzuBean.nameToken = "EQUIPMENT_SENZUBEAN_NAME";
            SenzuBean.cooldown = 30f;
            // OnSenzuBeanUse returns whether the bean was used. It fails for a missing or dead
            // holder.
            MainPlugin.s_customItemManager.RegisterCustomEquipment(SenzuBean, OnSenzuBeanUse);

            SenzuEffect = Prefab("SenzuEffect");
            MainPlugin.RegisterEffectPrefab(SenzuEffect, false, true, 1.5f);

            s_tintPrefab = Prefab("SenzuTint");
            // The tint prefab carries a post-process volume whose profile holds colour grading and
            // lens distortion settings. FullscreenColorGrade drives these once a copy of the
            // prefab is spawned.
            var profile = ScriptableObject.CreateInstance<PostProcessProfile>();
            profile.AddSettings<ColorGrading>();
            profile.AddSettings<LensDistortion>();
            s_tintPrefab.AddComponent<PostProcessVolume>().sharedProfile = profile;

            // Each survivor's body prefab is found by its cached name among the survivor defs. The
            // survivors therefore have to be registered before this call, and First throws when no
            // def has the name.
            foreach (SaiyanRegistration survivor in survivors)
                ItemDisplayManager.ItemDisplaySetup(ContentManager.survivorDefs.First(s => s.cachedName == survivor.CharacterName).bodyPrefab);

            MainPlugin.s_updateAction += Update;
            MainPlugin.s_delegate_ForceAddComponents += body => Report(body.name + " has the framework's components");
            MainPlugin.s_delegate_ResetStaticCharacterValues += ResetRunValues;
            // Damage shows at most one decimal and max health is rounded. For example, 12.34
            // damage against 250.6 max health reads "hit 12.3 of 251".
            NetworkHandler.s_onEnemyDamaged_Delegate += (attacker, damage, maxHealth) => SetScouters($"Scouter: {attacker.name} hit {damage:0.#} of {maxHealth:0}");
            NetworkHandler.s_onEnemyKilled_Delegate += (attacker, maxHealth) => Report($"{attacker.name} defeated an enemy of {maxHealth:0} health");
            UIManager.s_delegate_AddAdditionalHUDUIElements += AddScouter;
        }

        // A survivor's Ki Blast: Zenbe's explodes, Vex's hits one target
        public static GameObject CreateKiBlast(string projectileName, bool singleTarget)
        {
            GameObject projectile = Prefab(projectileName);
            projectile.AddComponent<NetworkIdentity>();
            projectile.AddComponent<Rigidbody>();
            projectile.AddComponent<SphereCollider>();
            projectile.AddComponent<ProjectileController>();
            projectile.AddComponent<ProjectileDamage>();
            projectile.AddComponent<ProjectileImpactExplosion>();
            projectile.AddComponent<ProjectileProximityBeamController>();
            projectile.AddComponent<AkEvent>().eventID = BaseSounds.kiblast_fire;

            // The projectile is passed by ref, and singleTarget is passed straight through, so
            // Vex's blast (true) and Zenbe's (false) get different impact data.
            MainPlugin.s_projectileRegistrationManager.InitProjectileImpactData(ref projectile, singleTarget, 0.5f, 4f, true, true);
            // The ghost and impact prefabs take the projectile's name with a suffix. For Zenbe's
            // blast, these are "ZenbeKiBlastGhost" and "ZenbeKiBlastImpact".
            MainPlugin.s_projectileRegistrationManager.CreateNewProjectile(projectileName, DamageType.Generic, projectile, Prefab(projectileName + "Ghost"), Prefab(projectileName + "Impact"));
            return projectile;
        }

        private static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            // The prefab is parented under Engine.AssetRoot without keeping a world position, so
            // it sits at the root's origin.
            prefab.transform.SetParent(Engine.AssetRoot, false);
            return prefab;
        }

        private static void OnWeightedClothingUpdate(CharacterBody body, int count)
        {
            // A count is reported only when it differs from the last one seen for that body. A
            // first call with 0 still reports, since there is no entry yet, and calls with 2, 2, 2
            // report once.
            if (s_clothingWorn.TryGetValue(body, out int seen) && seen == count) return;
            s_clothingWorn[body] = count;
            Report(body.name + " wears " + count + " Weighted Clothing");
        }

        private static bool OnSenzuBeanUse(EquipmentSlot slot)
        {
            CharacterBody body = slot.characterBody;
            // If the use fails here, it has no effect: no healing, sound, effect or tint.
            if (body == null || !body.healthComponent.alive) return false;

            body.healthComponent.health = body.maxHealth;
            // A body without a KiHandler is still healed; it just gets no ki refill.
            body.GetComponent<KiHandler>()?.RefillKi(100f);
            MainPlugin.PlayVoiceSoundEvent(body.gameObject, BaseSounds.prepare_move_1);
            EffectManager.SpawnEffect(SenzuEffect, new EffectData { origin = body.corePosition }, true);

            // A second bean eaten before the first tint ends destroys the old tint. The new tint
            // then starts with a full timer.
            if (s_tint != null) Object.Destroy(s_tint);
            s_tint = MainPlugin.SpawnFX(s_tintPrefab, body.corePosition, Quaternion.identity);
            FullscreenColorGrade.Begin(s_tint);
            FullscreenColorGrade.Apply(s_tint, 60f, 30f, -20f, 1f);
            s_tintLeft = TintSeconds;
            Report(body.name + " eats a Senzu Bean");
            return true;
        }

        // Every frame: the colour grade's tick, and the tint's end
        private static void Update()
        {
            FullscreenColorGrade.Tick();
            // The tint is counted down only while it runs. With TintSeconds of 1 and frames of
            // 1/60 s, it ends around the 60th frame after use; floating-point rounding can shift
            // this by one frame.
            if (s_tintLeft <= 0f) return;
            s_tintLeft -= Time.deltaTime;
            if (s_tintLeft > 0f) return;
            FullscreenColorGrade.End();
            Object.Destroy(s_tint);
        }

        private static void ResetRunValues()
        {
            // Emptying the counts makes each body's next clothing count report again in the new
            // run.
            s_clothingWorn.Clear();
            Report("the pack's run values are reset");
        }

        private static void AddScouter(Transform bottomLeftCluster, Transform bottomRightCluster, Transform barRoots)
        {
            var scouter = new GameObject("ScouterText", typeof(RectTransform), typeof(Text)).GetComponent<Text>();
            // The scouter is placed under the bottom-right cluster, in that cluster's local space.
            scouter.transform.SetParent(bottomRightCluster, false);
            scouter.text = "Scouter: no reading";
            // Entries from HUDs that are already gone are dropped before adding, so the list holds
            // only live HUDs plus the new one.
            s_scouters.RemoveAll(text => text == null);
            s_scouters.Add(scouter);
        }

        private static void SetScouters(string reading)
        {
            foreach (Text scouter in s_scouters) if (scouter != null) scouter.text = reading;
        }
    }
}
