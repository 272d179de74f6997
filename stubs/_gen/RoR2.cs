// GENERATED SKELETON
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;
using UnityEngine.AddressableAssets;
using RoR2;
using RoR2.Skills;
using RoR2.Navigation;
using RoR2.UI;
using RoR2.CharacterAI;
using EntityStates;
using BepInEx.Configuration;
using KinematicCharacterController;
using Rewired;
using Mono.Cecil.Cil;
using Object = UnityEngine.Object;

namespace RoR2
{
    public class AimAnimator : global::UnityEngine.MonoBehaviour
    {
        public AimAnimator.AimType aimType;
        public CharacterDirection directionComponent;
        public float giveupDuration;
        public InputBankTest inputBank;
        public float pitchGiveupRange;
        public float pitchRangeMax;
        public float pitchRangeMin;
        public float yawGiveupRange;
        public float yawRangeMax;
        public float yawRangeMin;
        public enum AimType : int { Smart = 1 }
    }
    public class AntiGravityForce : global::UnityEngine.MonoBehaviour
    {
        public float antiGravityCoefficient;
    }
    public class BlastAttack
    {
        public enum FalloffModel : int { None = 0 }
    }
    public struct BlendableVector3
    {
        public float alpha;
        public Vector3 value;
        public static implicit operator BlendableVector3(Vector3 v) { throw new System.NotImplementedException(); }
    }
    public static class BodyCatalog
    {
        public static BodyIndex FindBodyIndex(string bodyName) { throw new System.NotImplementedException(); }
        public static CharacterBody GetBodyPrefabBodyComponent(BodyIndex bodyIndex) { throw new System.NotImplementedException(); }
    }
    public enum BodyIndex : int { None = -1 }
    public class BuffDef : global::UnityEngine.ScriptableObject
    {
        public BuffIndex buffIndex { get => default; set { } }
    }
    public enum BuffIndex : int {  }
    public class CameraRigController : global::UnityEngine.MonoBehaviour
    {
        public Camera sceneCam;
        public static ReadOnlyCollection<CameraRigController> readOnlyInstancesList { get => default; set { } }
    }
    public class CameraTargetParams : global::UnityEngine.MonoBehaviour
    {
        public CharacterCameraParams cameraParams;
        public Transform cameraPivotTransform;
        public CharacterCameraParamsData currentCameraParamsData;
        public bool dontRaycastToPivot;
        public Vector2 recoil;
        public CameraTargetParams.CameraParamsOverrideHandle AddParamsOverride(CameraTargetParams.CameraParamsOverrideRequest request, float transitionDuration = 0.2f) { throw new System.NotImplementedException(); }
        public void AddRecoil(float verticalMin, float verticalMax, float horizontalMin, float horizontalMax) { }
        public CameraTargetParams.CameraParamsOverrideHandle RemoveParamsOverride(CameraTargetParams.CameraParamsOverrideHandle overrideHandle, float transitionDuration = 0.2f) { throw new System.NotImplementedException(); }
        public struct AimRequest
        {
        }
        public struct CameraParamsOverrideHandle
        {
        }
        public struct CameraParamsOverrideRequest
        {
            public CharacterCameraParamsData cameraParamsData;
            public float priority;
        }
    }
    public class CharacterBody : global::UnityEngine.Networking.NetworkBehaviour
    {
        public Transform aimOriginTransform;
        public float baseAcceleration;
        public float baseArmor;
        public float baseAttackSpeed;
        public float baseCrit;
        public float baseDamage;
        public int baseJumpCount;
        public float baseJumpPower;
        public float baseMaxHealth;
        public float baseMaxShield;
        public float baseMoveSpeed;
        public string baseNameToken;
        public float baseRegen;
        public CharacterBody.BodyFlags bodyFlags;
        public GameObject currentVehicle;
        public bool hideCrosshair;
        public HullClassification hullClassification;
        public bool isChampion;
        public float levelArmor;
        public float levelAttackSpeed;
        public float levelCrit;
        public float levelDamage;
        public float levelJumpPower;
        public float levelMaxHealth;
        public float levelMaxShield;
        public float levelMoveSpeed;
        public float levelRegen;
        public float mainRootSpeed;
        public Transform overrideCoreTransform;
        public Texture portraitIcon;
        public SerializableEntityStateType preferredInitialStateType;
        public GameObject preferredPodPrefab;
        public bool rootMotionInMainState;
        public uint skinIndex;
        public float sprintingSpeedMultiplier;
        public string subtitleNameToken;
        public bool wasLucky;
        public float acceleration { get => default; set { } }
        public float armor { get => default; set { } }
        public float attackSpeed { get => default; set { } }
        public CharacterMotor characterMotor { get => default; set { } }
        public Vector3 corePosition { get => default; set { } }
        public float crit { get => default; set { } }
        public float damage { get => default; set { } }
        public Vector3 footPosition { get => default; set { } }
        public HealthComponent healthComponent { get => default; set { } }
        public Inventory inventory { get => default; set { } }
        public bool isBoss { get => default; set { } }
        public bool isPlayerControlled { get => default; set { } }
        public bool isSprinting { get => default; set { } }
        public float jumpPower { get => default; set { } }
        public CharacterMaster master { get => default; set { } }
        public int maxJumpCount { get => default; set { } }
        public ModelLocator modelLocator { get => default; set { } }
        public float moveSpeed { get => default; set { } }
        public bool outOfCombat { get => default; set { } }
        public bool outOfDanger { get => default; set { } }
        public float radius { get => default; set { } }
        public float regen { get => default; set { } }
        public bool shouldAim { get => default; set { } }
        public SkillLocator skillLocator { get => default; set { } }
        public void AddBuff(BuffIndex buffType) { }
        public void AddTimedBuff(BuffIndex buffType, float duration) { }
        public bool HasBuff(BuffDef buffDef) { throw new System.NotImplementedException(); }
        public bool HasBuff(BuffIndex buffType) { throw new System.NotImplementedException(); }
        public void RecalculateStats() { }
        public void RemoveBuff(BuffIndex buffType) { }
        [System.Flags] public enum BodyFlags : uint { ResistantToAOE = 8 }
    }
    public class CharacterCameraParams : global::UnityEngine.ScriptableObject
    {
    }
    public struct CharacterCameraParamsData
    {
        public static CharacterCameraParamsData basic;
        public BlendableVector3 idealLocalCameraPos;
    }
    public class CharacterDeathBehavior : global::UnityEngine.MonoBehaviour
    {
        public SerializableEntityStateType deathState;
        public EntityStateMachine deathStateMachine;
    }
    public class CharacterDirection : global::UnityEngine.Networking.NetworkBehaviour
    {
        public bool driveFromRootRotation;
        public Animator modelAnimator;
        public Vector3 moveVector;
        public Transform overrideAnimatorForwardTransform;
        public RootMotionAccumulator rootMotionAccumulator;
        public Transform targetTransform;
        public float turnSpeed;
        public Vector3 forward { get => default; set { } }
    }
    public struct CharacterGravityParameters
    {
        public int channeledAntiGravityGranterCount;
    }
    public class CharacterMaster : global::UnityEngine.Networking.NetworkBehaviour
    {
        public GameObject bodyPrefab;
        public Inventory inventory { get => default; set { } }
        public MinionOwnership minionOwnership { get => default; set { } }
        public PlayerCharacterMasterController playerCharacterMasterController { get => default; set { } }
        public CharacterBody GetBody() { throw new System.NotImplementedException(); }
        public GameObject GetBodyObject() { throw new System.NotImplementedException(); }
        public struct RespawnArgs
        {
            public bool wasRevivedMidStage;
        }
    }
    public class CharacterModel : global::UnityEngine.MonoBehaviour
    {
        public bool autoPopulateLightInfos;
        public CharacterModel.RendererInfo[] baseRendererInfos;
        public CharacterBody body;
        public int invisibilityCount;
        public ItemDisplayRuleSet itemDisplayRuleSet;
        public List<TemporaryOverlayInstance> temporaryOverlays;
        public struct LightInfo
        {
        }
        public struct RendererInfo
        {
        }
    }
    public class CharacterMotor : global::KinematicCharacterController.BaseCharacterController
    {
        public float airControl;
        public CharacterDirection characterDirection;
        public bool disableAirControlUntilCollision;
        public bool generateParametersOnAwake;
        public int jumpCount;
        public float mass;
        public bool muteWalkMotion;
        public Vector3 rootMotion;
        public Vector3 velocity;
        public float walkSpeedPenaltyCoefficient;
        public CharacterGravityParameters gravityParameters { get => default; set { } }
        public bool isGrounded { get => default; set { } }
        public Vector3 moveDirection { get => default; set { } }
    }
    public class CharacterSpawnCard : global::RoR2.SpawnCard
    {
    }
    public static class Chat
    {
        public static void SendBroadcastChat(Chat.ChatMessageBase message) { }
        public abstract class ChatMessageBase
        {
        }
        public class SimpleChatMessage : global::RoR2.Chat.ChatMessageBase
        {
            public SimpleChatMessage() { }
            public string baseToken;
        }
    }
    public class Console : global::UnityEngine.MonoBehaviour
    {
        public static Console instance { get => default; set { } }
        public void SubmitCmd(NetworkUser sender, string cmd, bool recordSubmit = false) { }
    }
    public enum DamageColorIndex : byte {  }
    public class DamageInfo
    {
        public DamageInfo() { }
        public GameObject attacker;
        public bool crit;
        public float damage;
        public DamageColorIndex damageColorIndex;
        public DamageTypeCombo damageType;
        public Vector3 force;
        public Vector3 position;
        public float procCoefficient;
    }
    public class DamageReport
    {
        public CharacterBody attackerBody;
        public HealthComponent victim;
    }
    [System.Flags] public enum DamageType : uint { Generic = 0, Stun1s = 32, SuperFrostBite = 268435456 }
    public struct DamageTypeCombo
    {
        public DamageType damageType;
        public static explicit operator ulong(DamageTypeCombo dtc) { throw new System.NotImplementedException(); }
        public static implicit operator DamageTypeCombo(DamageType dt) { throw new System.NotImplementedException(); }
    }
    public class DeathRewards : global::UnityEngine.MonoBehaviour
    {
    }
    public class DestroyOnTimer : global::UnityEngine.MonoBehaviour
    {
        public float duration;
    }
    public class DirectorCore : global::UnityEngine.MonoBehaviour
    {
        public static DirectorCore instance { get => default; set { } }
        public GameObject TrySpawnObject(DirectorSpawnRequest directorSpawnRequest) { throw new System.NotImplementedException(); }
    }
    public class DirectorPlacementRule
    {
        public DirectorPlacementRule() { }
        public DirectorPlacementRule.PlacementMode placementMode;
        public Vector3 position;
        public enum PlacementMode : int { Direct = 0, NearestNode = 3 }
    }
    public class DirectorSpawnRequest
    {
        public DirectorSpawnRequest() { }
        public DirectorSpawnRequest(RoR2.SpawnCard a0, RoR2.DirectorPlacementRule a1, RoR2.Xoroshiro128Plus a2) { }
        public bool ignoreTeamMemberLimit;
        public TeamIndex? teamIndexOverride;
    }
    public struct DisplayRuleGroup
    {
        public ItemDisplayRule[] rules;
    }
    public static class EffectCatalog
    {
    }
    public class EffectComponent : global::UnityEngine.MonoBehaviour
    {
        public EffectIndex effectIndex;
        public bool parentToReferencedTransform;
        public bool positionAtReferencedTransform;
    }
    public class EffectData
    {
        public EffectData() { }
        public Vector3 origin;
        public Quaternion rotation;
        public float scale;
    }
    public class EffectDef
    {
        public EffectDef() { }
        public EffectDef(UnityEngine.GameObject a0) { }
        public EffectComponent prefabEffectComponent { get => default; set { } }
        public string prefabName { get => default; set { } }
    }
    public enum EffectIndex : int {  }
    public static class EffectManager
    {
        public static void SimpleEffect(GameObject effectPrefab, Vector3 position, Quaternion rotation, bool transmit) { }
        public static void SpawnEffect(GameObject effectPrefab, EffectData effectData, bool transmit) { }
    }
    public class EntityStateMachine : global::UnityEngine.MonoBehaviour
    {
        public EntityStateMachine.CommonComponentCache commonComponents;
        public SerializableEntityStateType initialStateType;
        public SerializableEntityStateType mainStateType;
        public EntityState state { get => default; set { } }
        public void SetNextState(EntityState newNextState) { }
        public void SetNextStateToMain() { }
        public void SetState(EntityState newState) { }
        public struct CommonComponentCache
        {
            public CharacterBody characterBody;
            public CharacterDirection characterDirection;
            public CharacterMotor characterMotor;
        }
    }
    public class EquipmentDef : global::UnityEngine.ScriptableObject
    {
        public string nameToken;
    }
    public class EquipmentSlot : global::UnityEngine.Networking.NetworkBehaviour
    {
    }
    public class FootstepHandler : global::UnityEngine.MonoBehaviour
    {
        public string baseFootstepString;
        public bool enableFootstepDust;
        public GameObject footstepDustPrefab;
        public string sprintFootstepOverrideString;
    }
    public class FriendlyFireManager : global::UnityEngine.Networking.NetworkBehaviour
    {
        public static FriendlyFireManager.FriendlyFireMode friendlyFireMode { get => default; set { } }
        public enum FriendlyFireMode : int { Off = 0 }
    }
    public class GenericSkill : global::UnityEngine.MonoBehaviour
    {
        public bool hideInCharacterSelect;
        public bool hideInLoadoutSelect;
        public SkillDef.BaseSkillInstanceData skillInstanceData;
        public string skillName;
        public CharacterBody characterBody { get => default; set { } }
        public float cooldownRemaining { get => default; set { } }
        public float cooldownScale { get => default; set { } }
        public bool mustKeyPress { get => default; set { } }
        public float rechargeStopwatch { get => default; set { } }
        public SkillDef skillDef { get => default; set { } }
        public SkillFamily skillFamily { get => default; set { } }
        public string skillNameToken { get => default; set { } }
        public int stock { get => default; set { } }
        public float CalculateFinalRechargeInterval() { throw new System.NotImplementedException(); }
        public bool ExecuteIfReady() { throw new System.NotImplementedException(); }
        public float GetFinalRechargeInterval() { throw new System.NotImplementedException(); }
    }
    public class GlobalEventManager : global::UnityEngine.MonoBehaviour
    {
        public static GlobalEventManager instance;
        public void OnHitAll(DamageInfo damageInfo, GameObject hitObject) { }
        public void OnHitEnemy(DamageInfo damageInfo, GameObject victim) { }
    }
    public class HealthComponent : global::UnityEngine.Networking.NetworkBehaviour
    {
        public float barrier;
        public CharacterBody body;
        public bool dontShowHealthbar;
        public float globalDeathEventChanceCoefficient;
        public float health;
        public float magnetiCharge;
        public float shield;
        public bool alive { get => default; set { } }
        public float combinedHealth { get => default; set { } }
        public float combinedHealthFraction { get => default; set { } }
        public HealthComponent.HealthBarValues GetHealthBarValues() { throw new System.NotImplementedException(); }
        public void TakeDamage(DamageInfo damageInfo) { }
        public struct HealthBarValues
        {
            public float maxHealthDisplayValue;
        }
    }
    public enum HullClassification : int { Human = 0 }
    public class HurtBox : global::UnityEngine.MonoBehaviour
    {
        public HurtBox.DamageModifier damageModifier;
        public HealthComponent healthComponent;
        public HurtBoxGroup hurtBoxGroup;
        public short indexInGroup;
        public bool isBullseye;
        public Collider collider { get => default; set { } }
        public TeamIndex teamIndex { get => default; set { } }
        public float volume { get => default; set { } }
        public enum DamageModifier : int { Normal = 0 }
    }
    public class HurtBoxGroup : global::UnityEngine.MonoBehaviour
    {
        public int bullseyeCount;
        public HurtBox[] hurtBoxes;
        public HurtBox mainHurtBox;
    }
    public class InputBankTest : global::UnityEngine.MonoBehaviour
    {
        public InputBankTest.ButtonState jump;
        public Vector3 moveVector;
        public InputBankTest.ButtonState skill1;
        public InputBankTest.ButtonState skill2;
        public InputBankTest.ButtonState skill3;
        public InputBankTest.ButtonState skill4;
        public InputBankTest.ButtonState sprint;
        public Vector3 aimDirection { get => default; set { } }
        public Ray GetAimRay() { throw new System.NotImplementedException(); }
        public struct ButtonState
        {
            public bool down;
            public bool justPressed { get => default; set { } }
        }
    }
    public class InteractionDriver : global::UnityEngine.MonoBehaviour
    {
        public bool highlightInteractor;
    }
    public class Interactor : global::UnityEngine.Networking.NetworkBehaviour
    {
        public float maxInteractionDistance;
    }
    public class Inventory : global::UnityEngine.Networking.NetworkBehaviour
    {
        public int GetItemCount(ItemDef itemDef) { throw new System.NotImplementedException(); }
        public int GetItemCount(ItemIndex itemIndex) { throw new System.NotImplementedException(); }
        public int GetItemCountEffective(ItemDef itemDef) { throw new System.NotImplementedException(); }
    }
    public static class ItemCatalog
    {
        public static IEnumerable<ItemIndex> allItems { get => default; set { } }
        public static ItemDef GetItemDef(ItemIndex itemIndex) { throw new System.NotImplementedException(); }
    }
    public class ItemDef : global::UnityEngine.ScriptableObject
    {
        public string nameToken;
        public ItemIndex itemIndex { get => default; set { } }
    }
    public struct ItemDisplayRule
    {
        public string childName;
        public GameObject followerPrefab;
        public LimbFlags limbMask;
        public Vector3 localAngles;
        public Vector3 localPos;
        public Vector3 localScale;
        public ItemDisplayRuleType ruleType;
    }
    public class ItemDisplayRuleSet : global::UnityEngine.ScriptableObject
    {
        public struct NamedRuleGroup
        {
            public DisplayRuleGroup displayRuleGroup;
            public string name;
        }
    }
    public enum ItemDisplayRuleType : int { ParentedPrefab = 0 }
    public enum ItemIndex : int {  }
    public class Language
    {
        public static Language currentLanguage { get => default; set { } }
        public static Language english { get => default; set { } }
        public static event System.Action onCurrentLanguageChanged;
        public static string GetString(string token) { throw new System.NotImplementedException(); }
        public void SetStringByToken(string token, string localizedString) { }
    }
    public struct LayerIndex
    {
        public static LayerIndex defaultLayer;
        public static LayerIndex entityPrecise;
        public static LayerIndex fakeActor;
        public int intVal;
        public static LayerIndex postProcess;
        public static LayerIndex world;
        public LayerMask mask { get => default; set { } }
    }
    public static class LegacyResourcesAPI
    {
        public static T Load<T>(string path) where T : Object { return null; }
    }
    [System.Flags] public enum LimbFlags : int { None = 0 }
    public class Loadout
    {
        public Loadout.BodyLoadoutManager bodyLoadoutManager;
        public class BodyLoadoutManager
        {
            public uint GetSkinIndex(BodyIndex bodyIndex) { throw new System.NotImplementedException(); }
        }
    }
    public class LocalUser
    {
        public CharacterBody cachedBody { get => default; set { } }
        public UserProfile userProfile { get => default; set { } }
    }
    public static class LocalUserManager
    {
        public static LocalUser GetFirstLocalUser() { throw new System.NotImplementedException(); }
    }
    public class MinionOwnership : global::UnityEngine.Networking.NetworkBehaviour
    {
        public MinionOwnership.MinionGroup group { get => default; set { } }
        public class MinionGroup
        {
            public bool isMinion { get => default; set { } }
        }
    }
    public class ModelLocator : global::UnityEngine.MonoBehaviour
    {
        public bool autoUpdateModelTransform;
        public bool dontDetatchFromParent;
        public bool dontReleaseModelOnDeath;
        public Transform modelBaseTransform;
        public bool noCorpse;
        public bool normalizeToFloor;
        public bool preserveModel;
        public Transform modelTransform { get => default; set { } }
    }
    public class ModelSkinController : global::UnityEngine.MonoBehaviour
    {
        public bool DelayLoadingAnimatorUntilMaterialsHaveCompleted;
        public ModelSkinController.AsyncPrefabInstantiationData[] prefabInstantiationDatas;
        public SkinDef[] skins;
        public event System.Action<int> onSkinApplied;
        public struct AsyncPrefabInstantiationData
        {
        }
    }
    public class MusicController : global::UnityEngine.MonoBehaviour
    {
    }
    public class NetworkUser : global::UnityEngine.Networking.NetworkBehaviour
    {
        public Player inputPlayer { get => default; set { } }
        public static ReadOnlyCollection<NetworkUser> readOnlyInstancesList { get => default; set { } }
        public Color32 userColor { get => default; set { } }
        public string userName { get => default; set { } }
    }
    public class PickupDropletController : global::UnityEngine.MonoBehaviour
    {
        public static void CreatePickupDroplet(PickupIndex pickupIndex, Vector3 position, Vector3 velocity) { }
    }
    public struct PickupIndex
    {
    }
    public class PlayerCharacterMasterController : global::UnityEngine.Networking.NetworkBehaviour
    {
        public static ReadOnlyCollection<PlayerCharacterMasterController> instances { get => default; set { } }
        public CharacterMaster master { get => default; set { } }
        public NetworkUser networkUser { get => default; set { } }
    }
    public class RagdollController : global::UnityEngine.MonoBehaviour
    {
        public Transform[] bones;
        public MonoBehaviour[] componentsToDisableOnRagdoll;
    }
    public class RailMotor : global::UnityEngine.MonoBehaviour
    {
        public Vector3 inputMoveVector;
    }
    public class RootMotionAccumulator : global::UnityEngine.MonoBehaviour
    {
    }
    public class RoR2Application : global::UnityEngine.MonoBehaviour
    {
        public static Xoroshiro128Plus rng;
        public static bool isInMultiPlayer { get => default; set { } }
    }
    public static class RoR2Content
    {
        public static class Buffs
        {
            public static BuffDef ArmorBoost;
            public static BuffDef HiddenInvincibility;
            public static BuffDef Immune;
        }
        public static class Items
        {
            public static ItemDef InvadingDoppelganger;
            public static ItemDef JumpBoost;
            public static ItemDef ShieldOnly;
        }
    }
    public class Run : global::UnityEngine.Networking.NetworkBehaviour
    {
        public List<PickupIndex> availableEquipmentDropList;
        public List<PickupIndex> availableLunarEquipmentDropList;
        public List<PickupIndex> availableLunarItemDropList;
        public List<PickupIndex> availableTier1DropList;
        public List<PickupIndex> availableTier2DropList;
        public List<PickupIndex> availableTier3DropList;
        public Xoroshiro128Plus treasureRng;
        public static Run instance { get => default; set { } }
        public ulong seed { get => default; set { } }
        public static event System.Action<Run> onRunStartGlobal;
        public GameObject GetTeleportEffectPrefab(GameObject bodyObject) { throw new System.NotImplementedException(); }
    }
    public class SfxLocator : global::UnityEngine.MonoBehaviour
    {
        public string aliveLoopStart;
        public string aliveLoopStop;
        public string barkSound;
        public string deathSound;
        public string fallDamageSound;
        public string landingSound;
        public string openSound;
    }
    public class ShakeEmitter : global::UnityEngine.MonoBehaviour
    {
        public static ShakeEmitter CreateSimpleShakeEmitter(Vector3 position, Wave wave, float duration, float radius, bool amplitudeTimeDecay) { throw new System.NotImplementedException(); }
    }
    public class SkillLocator : global::UnityEngine.MonoBehaviour
    {
        public SkillLocator.PassiveSkill passiveSkill;
        public GenericSkill primary;
        public GenericSkill secondary;
        public GenericSkill special;
        public GenericSkill utility;
        public GenericSkill FindSkillByFamilyName(string skillFamilyName) { throw new System.NotImplementedException(); }
        public GenericSkill GetSkillAtIndex(int index) { throw new System.NotImplementedException(); }
        public struct PassiveSkill
        {
            public bool enabled;
        }
    }
    public enum SkillSlot : int { None = -1, Primary = 0 }
    public static class SkinCatalog
    {
        public static SkinDef[] GetBodySkinDefs(BodyIndex bodyIndex) { throw new System.NotImplementedException(); }
    }
    public class SkinDef : global::UnityEngine.ScriptableObject
    {
        public SkinDef[] baseSkins;
        public Sprite icon;
        public string nameToken;
        public GameObject rootObject;
        public SkinDefParams skinDefParams;
        public UnlockableDef unlockableDef;
    }
    public class SkinDefParams : global::UnityEngine.ScriptableObject
    {
        public SkinDefParams.GameObjectActivation[] gameObjectActivations;
        public CharacterModel.LightInfo[] lightReplacements;
        public SkinDefParams.MeshReplacement[] meshReplacements;
        public SkinDefParams.MinionSkinReplacement[] minionSkinReplacements;
        public SkinDefParams.ProjectileGhostReplacement[] projectileGhostReplacements;
        public CharacterModel.RendererInfo[] rendererInfos;
        public struct GameObjectActivation
        {
            public GameObject gameObject;
            public Vector3 localPosition;
            public Vector3 localRotation;
            public Vector3 localScale;
            public bool shouldActivate;
            public bool spawnPrefabOnModelObject;
        }
        public struct MeshReplacement
        {
        }
        public struct MinionSkinReplacement
        {
        }
        public struct ProjectileGhostReplacement
        {
        }
    }
    public class SpawnCard : global::UnityEngine.ScriptableObject
    {
        public HullClassification hullSize;
        public MapNodeGroup.GraphType nodeGraphType;
        public GameObject prefab;
    }
    public class Stage : global::UnityEngine.Networking.NetworkBehaviour
    {
    }
    public class SurvivorDef : global::UnityEngine.ScriptableObject
    {
        public GameObject bodyPrefab;
        public string cachedName;
        public string descriptionToken;
        public GameObject displayPrefab;
        public string outroFlavorToken;
        public Color primaryColor;
        public SurvivorIndex survivorIndex { get => default; set { } }
    }
    public enum SurvivorIndex : int {  }
    public class TeamComponent : global::UnityEngine.Networking.NetworkBehaviour
    {
        public bool hideAllyCardDisplay;
        public TeamIndex teamIndex { get => default; set { } }
    }
    public enum TeamIndex : sbyte { Monster = 2, None = -1, Player = 1 }
    public class TeamManager : global::UnityEngine.Networking.NetworkBehaviour
    {
        public ulong GetTeamExperience(TeamIndex teamIndex) { throw new System.NotImplementedException(); }
    }
    public static class TeleportHelper
    {
        public static void TeleportBody(CharacterBody body, Vector3 targetFootPosition) { }
        public static void TeleportGameObject(GameObject gameObject, Vector3 newPosition) { }
    }
    public class TemporaryOverlayInstance
    {
    }
    public class UnlockableDef : global::UnityEngine.ScriptableObject
    {
    }
    public class UserProfile
    {
        public Loadout loadout;
    }
    public static class Util
    {
        public static string GenerateColoredString(string str, Color32 color) { throw new System.NotImplementedException(); }
        public static Quaternion QuaternionSafeLookRotation(Vector3 forward) { throw new System.NotImplementedException(); }
    }
    public class VFXAttributes : global::UnityEngine.MonoBehaviour
    {
    }
    public class ViewablesCatalog
    {
        public class Node
        {
            public Node() { }
            public Node(string a0, bool a1, RoR2.ViewablesCatalog.Node a2) { }
        }
    }
    public struct Wave
    {
        public float amplitude;
        public float cycleOffset;
        public float frequency;
    }
    public class Xoroshiro128Plus
    {
        public Xoroshiro128Plus() { }
        public Xoroshiro128Plus(ulong a0) { }
        public int RangeInt(int minInclusive, int maxExclusive) { throw new System.NotImplementedException(); }
    }
}
