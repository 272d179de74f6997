// Stand-in for RoR2's run and stage flow and the game-wide objects around it (the scene loading that
// drives them is StandIn.Scenes, Scenes.Run.cs):
// - Run: the run's seed and random generators and drop lists; at its Start it raises onRunStartGlobal
//   (still in the lobby, as the game does) and loads the first stage. Stages come in the order of
//   `stageSceneNames`, looping.
// - Stage: at its Start (hooked, a coroutine) it spawns every player's body through CharacterMaster.Respawn.
// - DirectorCore: spawns a SpawnCard's prefab where its placement rule says (at the position, or at the
//   nearest node of the stage's node graph); a CharacterSpawnCard's master on the requested team, with its
//   body.
// - MusicController (the game's one, made at start): starts the music system, posts Pause_Music /
//   Unpause_Music when the game's pause screen opens or closes (the game stops time then), and computes
//   the music's combat intensity in a job (the number of living monsters, scaled to 0..1).
// - CameraRigController: a local player's camera rig; it follows the player's body and makes the HUD
//   (Scenes.CreateHud) once there is a body to show, as the game's rig does.
// - Chat: the chat box isn't shown; Console runs the commands the mod submits (next_stage, kill_all;
//   connect is refused: the stand-in is a host only).
// - Xoroshiro128Plus is the game's random generator (xoroshiro128+ seeded by SplitMix64).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RoR2.Navigation;
using StandIn;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering.PostProcessing;
using Object = UnityEngine.Object;

namespace RoR2
{
    public partial class Xoroshiro128Plus
    {
        private ulong m_state0, m_state1;

        public Xoroshiro128Plus(ulong a0)
        {
            ulong x = a0;
            m_state0 = SplitMix64(ref x);
            m_state1 = SplitMix64(ref x);
        }

        private static ulong SplitMix64(ref ulong x)
        {
            ulong z = x += 0x9E3779B97F4A7C15UL;
            z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
            z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
            return z ^ (z >> 31);
        }

        private static ulong RotateLeft(ulong x, int k) => (x << k) | (x >> (64 - k));

        public ulong nextUlong
        {
            get
            {
                ulong s0 = m_state0, s1 = m_state1;
                ulong result = s0 + s1;
                s1 ^= s0;
                m_state0 = RotateLeft(s0, 55) ^ s1 ^ (s1 << 14);
                m_state1 = RotateLeft(s1, 36);
                return result;
            }
        }

        public uint nextUint => (uint)(nextUlong >> 32);

        // A float in [0, 1)
        public float nextNormalizedFloat => (nextUint >> 8) * (1f / (1 << 24));

        public float RangeFloat(float minInclusive, float maxExclusive) => minInclusive + (maxExclusive - minInclusive) * nextNormalizedFloat;

        public int RangeInt(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            uint range = (uint)(maxExclusive - minInclusive);
            uint limit = uint.MaxValue - uint.MaxValue % range;
            uint value;
            do value = nextUint; while (value >= limit);
            return minInclusive + (int)(value % range);
        }
    }

    public partial class RoR2Application : global::UnityEngine.MonoBehaviour
    {
        public static Xoroshiro128Plus rng = new Xoroshiro128Plus(0UL);
        static RoR2Application() { Engine.OnReset += () => rng = new Xoroshiro128Plus(0UL); }

        // More than one player in the session
        public static bool isInMultiPlayer => NetworkUser.readOnlyInstancesList.Count > 1;
    }

    public partial class Run : global::UnityEngine.Networking.NetworkBehaviour
    {
        public static readonly string[] stageSceneNames = { "golemplains", "goolake", "frozenwall", "dampcavesimple", "skymeadow" };

        public List<PickupIndex> availableEquipmentDropList = new List<PickupIndex>();
        public List<PickupIndex> availableLunarEquipmentDropList = new List<PickupIndex>();
        public List<PickupIndex> availableLunarItemDropList = new List<PickupIndex>();
        public List<PickupIndex> availableTier1DropList = new List<PickupIndex>();
        public List<PickupIndex> availableTier2DropList = new List<PickupIndex>();
        public List<PickupIndex> availableTier3DropList = new List<PickupIndex>();
        public Xoroshiro128Plus treasureRng;
        public int stageClearCount;

        private static Run s_instance;
        // A new game process starts with no run and no subscribers
        static Run() { Engine.OnReset += () => { s_instance = null; onRunStartGlobal = null; }; }

        public static Run instance => s_instance;
        public ulong seed { get; set; }
        public static event System.Action<Run> onRunStartGlobal;

        private void Awake() { s_instance = this; }
        private void OnDestroy() { if (s_instance == this) s_instance = null; }

        private void Start()
        {
            var runRng = new Xoroshiro128Plus(seed);
            treasureRng = new Xoroshiro128Plus(runRng.nextUlong);
            BuildDropTable();
            onRunStartGlobal?.Invoke(this);
            Scenes.LoadStage(stageSceneNames[0]);
        }

        private void BuildDropTable()
        {
            foreach (ItemIndex i in ItemCatalog.allItems)
            {
                ItemDef def = ItemCatalog.GetItemDef(i);
                List<PickupIndex> list = def.tier == ItemTier.Tier1 ? availableTier1DropList : def.tier == ItemTier.Tier2 ? availableTier2DropList
                    : def.tier == ItemTier.Tier3 ? availableTier3DropList : def.tier == ItemTier.Lunar ? availableLunarItemDropList : null;
                list?.Add(PickupIndex.FromItem(i));
            }
            foreach (EquipmentIndex e in EquipmentCatalog.allEquipment)
                (EquipmentCatalog.GetEquipmentDef(e).isLunar ? availableLunarEquipmentDropList : availableEquipmentDropList).Add(PickupIndex.FromEquipment(e));
        }

        // The stage cleared: loads the next one
        public void AdvanceStage()
        {
            stageClearCount++;
            Scenes.LoadStage(stageSceneNames[stageClearCount % stageSceneNames.Length]);
        }

        public GameObject GetTeleportEffectPrefab(GameObject bodyObject) => LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/TeleportOutBoom");
    }

    public partial class Stage : global::UnityEngine.Networking.NetworkBehaviour
    {
        private static Stage s_instance;
        static Stage() { Engine.OnReset += () => s_instance = null; }

        public static Stage instance => s_instance;
        // Where the players' bodies appear, one metre apart
        public Vector3 playerSpawnPosition;

        private void Awake() => s_instance = this;
        private void OnDestroy() { if (s_instance == this) s_instance = null; }

        private System.Collections.IEnumerator Start() => On.RoR2.Stage.Start_Chain((s) => s.StartBody())(this);
        private System.Collections.IEnumerator StartBody()
        {
            if (NetworkServer.active)
            {
                int i = 0;
                foreach (PlayerCharacterMasterController player in PlayerCharacterMasterController.instances.ToArray())
                    RespawnCharacter(player.master, playerSpawnPosition + new Vector3(i++, 0f, 0f));
            }
            yield break;
        }

        public void RespawnCharacter(CharacterMaster master, Vector3 position)
        {
            if (master == null || master.bodyPrefab == null) return;
            var args = new CharacterMaster.RespawnArgs { footPosition = position, rotation = Quaternion.identity };
            master.Respawn(ref args);
        }
    }

    // ---- The director ----

    public partial class SpawnCard : global::UnityEngine.ScriptableObject
    {
        public HullClassification hullSize;
        public MapNodeGroup.GraphType nodeGraphType;
        public GameObject prefab;

        internal virtual GameObject Spawn(Vector3 position, Quaternion rotation, DirectorSpawnRequest request) =>
            prefab ? Object.Instantiate(prefab, position, rotation) : null;
    }

    public partial class CharacterSpawnCard : global::RoR2.SpawnCard
    {
        // The master, on the requested team, with its body standing at the position; the master's object is returned
        internal override GameObject Spawn(Vector3 position, Quaternion rotation, DirectorSpawnRequest request)
        {
            if (!prefab) return null;
            GameObject masterObject = Object.Instantiate(prefab, position, rotation);
            NetworkServer.Spawn(masterObject);
            CharacterMaster master = masterObject.GetComponent<CharacterMaster>();
            if (master == null) return masterObject;
            master.teamIndex = request.teamIndexOverride ?? TeamIndex.Monster;
            if (master.bodyPrefab) master.SpawnBody(position + Vector3.up * CharacterMotor.CenterToFoot(master.bodyPrefab), rotation);
            return masterObject;
        }
    }

    public partial class DirectorPlacementRule
    {
        public DirectorPlacementRule() { }
        public DirectorPlacementRule.PlacementMode placementMode;
        public Vector3 position;
        public enum PlacementMode : int { Direct = 0, NearestNode = 3 }
    }

    public partial class DirectorSpawnRequest
    {
        public DirectorSpawnRequest(RoR2.SpawnCard a0, RoR2.DirectorPlacementRule a1, RoR2.Xoroshiro128Plus a2)
        {
            spawnCard = a0;
            placementRule = a1;
            rng = a2;
        }
        public SpawnCard spawnCard;
        public DirectorPlacementRule placementRule;
        public Xoroshiro128Plus rng;
        public bool ignoreTeamMemberLimit;
        public TeamIndex? teamIndexOverride;
    }

    public partial class DirectorCore : global::UnityEngine.MonoBehaviour
    {
        private static DirectorCore s_instance;
        static DirectorCore() { Engine.OnReset += () => s_instance = null; }

        public static DirectorCore instance => s_instance;

        private void OnEnable() => s_instance = this;
        private void OnDisable() { if (s_instance == this) s_instance = null; }

        // The spawned object, or null when the card has nothing to spawn or no place was found
        public GameObject TrySpawnObject(DirectorSpawnRequest directorSpawnRequest)
        {
            SpawnCard card = directorSpawnRequest.spawnCard;
            DirectorPlacementRule rule = directorSpawnRequest.placementRule;
            if (card == null || rule == null) return null;
            Vector3? position = rule.placementMode == DirectorPlacementRule.PlacementMode.NearestNode
                ? MapNodeGroup.FindNearestNode(card.nodeGraphType, rule.position)
                : rule.position;
            return position.HasValue ? card.Spawn(position.Value, Quaternion.identity, directorSpawnRequest) : null;
        }
    }

    // ---- Music and camera ----

    public partial class MusicController : global::UnityEngine.MonoBehaviour
    {
        public const float IntensityMonsterCount = 10f;

        private bool wasPaused;
        private JobHandle calculateIntensityJobHandle;
        private float m_intensity;
        private float m_calculatedIntensity;

        public MusicController() { On.RoR2.MusicController.ctor_Chain(s => s.ctorBody())(this); }
        private void ctorBody() { }

        // The music's combat intensity, 0..1, as of the last completed calculation
        public float intensity => m_intensity;

        private void Start() => AkSoundEngine.PostEvent("Play_Music_System", gameObject);

        private void LateUpdate() => On.RoR2.MusicController.LateUpdate_Chain((s) => s.LateUpdateBody())(this);
        private void LateUpdateBody()
        {
            bool paused = RoR2.UI.PauseScreenController.instancesList.Count > 0;
            if (wasPaused != paused)
            {
                AkSoundEngine.PostEvent(paused ? "Pause_Music" : "Unpause_Music", gameObject);
                wasPaused = paused;
            }
            calculateIntensityJobHandle.Complete();
            m_intensity = m_calculatedIntensity;
            calculateIntensityJobHandle = JobHandle.Schedule(CalculateIntensity);
        }

        private void CalculateIntensity()
        {
            int monsters = Engine.AllComponents().OfType<TeamComponent>()
                .Count(t => t.teamIndex == TeamIndex.Monster && t.gameObject.activeInHierarchy && t.GetComponent<CharacterBody>() != null);
            m_calculatedIntensity = Mathf.Clamp01(monsters / IntensityMonsterCount);
        }
    }

    public partial class CameraRigController : global::UnityEngine.MonoBehaviour
    {
        private static readonly List<CameraRigController> s_instances = new List<CameraRigController>();
        static CameraRigController() { Engine.OnReset += () => s_instances.Clear(); }

        public Camera sceneCam;
        public bool createHud = true;
        // The local player whose body the rig follows, and that body
        public PlayerCharacterMasterController targetPlayer;
        public GameObject target;
        public GameObject hud;
        public static ReadOnlyCollection<CameraRigController> readOnlyInstancesList => s_instances.AsReadOnly();

        private void OnEnable() => s_instances.Add(this);
        private void OnDisable() => s_instances.Remove(this);

        private void LateUpdate()
        {
            target = targetPlayer && targetPlayer.master ? targetPlayer.master.GetBodyObject() : null;
            if (target == null) return;
            if (createHud && hud == null) hud = Scenes.CreateHud(target.GetComponent<CharacterBody>());
            transform.position = target.transform.position;
        }

        // A rig with its scene camera, whose post-processing layer blends the volumes on the postProcess layer
        internal static CameraRigController Create()
        {
            var rig = new GameObject("CameraRig").AddComponent<CameraRigController>();
            var camera = new GameObject("SceneCamera");
            camera.transform.SetParent(rig.transform, false);
            rig.sceneCam = camera.AddComponent<Camera>();
            camera.AddComponent<PostProcessLayer>().volumeLayer = 1 << LayerIndex.postProcess.intVal;
            return rig;
        }
    }

    // ---- Chat and console ----

    public static partial class Chat
    {
        // The chat box isn't shown here: a message sent to all goes nowhere
        public static void SendBroadcastChat(Chat.ChatMessageBase message) { }

        public abstract partial class ChatMessageBase { }

        public partial class SimpleChatMessage : global::RoR2.Chat.ChatMessageBase
        {
            public string baseToken;
        }
    }

    public partial class Console : global::UnityEngine.MonoBehaviour
    {
        private static Console s_instance;
        static Console() { Engine.OnReset += () => s_instance = null; }

        public static Console instance => s_instance;

        private void Awake() => s_instance = this;

        public void SubmitCmd(NetworkUser sender, string cmd, bool recordSubmit = false)
        {
            string[] args = cmd.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (args.Length > 0 ? args[0] : "")
            {
                case "next_stage":
                    if (Run.instance) Run.instance.AdvanceStage();
                    break;
                case "kill_all":
                    foreach (TeamComponent team in Engine.AllComponents().OfType<TeamComponent>().ToArray())
                    {
                        HealthComponent health = team.GetComponent<HealthComponent>();
                        if (team.teamIndex == TeamIndex.Monster && health && health.alive)
                            health.TakeDamage(new DamageInfo { damage = float.MaxValue, position = team.transform.position });
                    }
                    break;
                case "connect":
                    Debug.LogError("connect: the game is the host; there is no other server to connect to");
                    break;
                default:
                    Debug.LogError("Unknown command: " + cmd);
                    break;
            }
        }
    }
}
