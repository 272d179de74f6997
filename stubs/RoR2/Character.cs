// SKELETON: declarations only, to be given their behaviour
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
    public partial class AimAnimator : global::UnityEngine.MonoBehaviour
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
    public partial class AntiGravityForce : global::UnityEngine.MonoBehaviour
    {
        public float antiGravityCoefficient;
    }
    public partial struct BlendableVector3
    {
        public float alpha;
        public Vector3 value;
        public static implicit operator BlendableVector3(Vector3 v) { throw new System.NotImplementedException(); }
    }
    public partial class CameraTargetParams : global::UnityEngine.MonoBehaviour
    {
        public CharacterCameraParams cameraParams;
        public Transform cameraPivotTransform;
        public CharacterCameraParamsData currentCameraParamsData;
        public bool dontRaycastToPivot;
        public Vector2 recoil;
        public CameraTargetParams.CameraParamsOverrideHandle AddParamsOverride(CameraTargetParams.CameraParamsOverrideRequest request, float transitionDuration = 0.2f) { throw new System.NotImplementedException(); }
        public void AddRecoil(float verticalMin, float verticalMax, float horizontalMin, float horizontalMax) { }
        public CameraTargetParams.CameraParamsOverrideHandle RemoveParamsOverride(CameraTargetParams.CameraParamsOverrideHandle overrideHandle, float transitionDuration = 0.2f) { throw new System.NotImplementedException(); }
        public partial struct AimRequest
        {
        }
        public partial struct CameraParamsOverrideHandle
        {
        }
        public partial struct CameraParamsOverrideRequest
        {
            public CharacterCameraParamsData cameraParamsData;
            public float priority;
        }
    }
    public partial class CharacterBody : global::UnityEngine.Networking.NetworkBehaviour
    {
        public void OnSkillActivated(global::RoR2.GenericSkill skill) => On.RoR2.CharacterBody.OnSkillActivated_Chain((s, skill) => s.OnSkillActivatedBody(skill))(this, skill);
        private void OnSkillActivatedBody(global::RoR2.GenericSkill skill) { }
        public void OnDeathStart() => On.RoR2.CharacterBody.OnDeathStart_Chain((s) => s.OnDeathStartBody())(this);
        private void OnDeathStartBody() { }
        public void RecalculateStats() => On.RoR2.CharacterBody.RecalculateStats_Chain((s) => s.RecalculateStatsBody())(this);
        private void RecalculateStatsBody() { }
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
        public void RemoveBuff(BuffIndex buffType) { }
        [System.Flags] public enum BodyFlags : uint { ResistantToAOE = 8 }
    }
    public partial class CharacterCameraParams : global::UnityEngine.ScriptableObject
    {
    }
    public partial struct CharacterCameraParamsData
    {
        public static CharacterCameraParamsData basic;
        public BlendableVector3 idealLocalCameraPos;
    }
    public partial class CharacterDirection : global::UnityEngine.Networking.NetworkBehaviour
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
    public partial struct CharacterGravityParameters
    {
        public int channeledAntiGravityGranterCount;
    }
    public partial class CharacterMaster : global::UnityEngine.Networking.NetworkBehaviour
    {
        public CharacterBody Respawn(ref global::RoR2.CharacterMaster.RespawnArgs args) => On.RoR2.CharacterMaster.Respawn_refRespawnArgs_Chain((global::RoR2.CharacterMaster s, ref global::RoR2.CharacterMaster.RespawnArgs args) => s.RespawnBody(ref args))(this, ref args);
        private CharacterBody RespawnBody(ref global::RoR2.CharacterMaster.RespawnArgs args) { return default; }
        public GameObject bodyPrefab;
        public Inventory inventory { get => default; set { } }
        public MinionOwnership minionOwnership { get => default; set { } }
        public PlayerCharacterMasterController playerCharacterMasterController { get => default; set { } }
        public CharacterBody GetBody() { throw new System.NotImplementedException(); }
        public GameObject GetBodyObject() { throw new System.NotImplementedException(); }
        public partial struct RespawnArgs
        {
            public bool wasRevivedMidStage;
        }
    }
    public partial class CharacterModel : global::UnityEngine.MonoBehaviour
    {
        public bool autoPopulateLightInfos;
        public CharacterModel.RendererInfo[] baseRendererInfos;
        public CharacterBody body;
        public int invisibilityCount;
        public ItemDisplayRuleSet itemDisplayRuleSet;
        public List<TemporaryOverlayInstance> temporaryOverlays;
        public partial struct LightInfo
        {
        }
        public partial struct RendererInfo
        {
        }
    }
    public partial class CharacterMotor : global::KinematicCharacterController.BaseCharacterController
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
    public partial class EntityStateMachine : global::UnityEngine.MonoBehaviour
    {
        public EntityStateMachine.CommonComponentCache commonComponents;
        public SerializableEntityStateType initialStateType;
        public SerializableEntityStateType mainStateType;
        public EntityState state { get => default; set { } }
        public void SetNextState(EntityState newNextState) { }
        public void SetNextStateToMain() { }
        public void SetState(EntityState newState) { }
        public partial struct CommonComponentCache
        {
            public CharacterBody characterBody;
            public CharacterDirection characterDirection;
            public CharacterMotor characterMotor;
        }
    }
    public partial class FootstepHandler : global::UnityEngine.MonoBehaviour
    {
        public string baseFootstepString;
        public bool enableFootstepDust;
        public GameObject footstepDustPrefab;
        public string sprintFootstepOverrideString;
    }
    public partial class GenericSkill : global::UnityEngine.MonoBehaviour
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
    public enum HullClassification : int { Human = 0 }
    public partial class InputBankTest : global::UnityEngine.MonoBehaviour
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
        public partial struct ButtonState
        {
            public bool down;
            public bool justPressed { get => default; set { } }
        }
    }
    public partial class InteractionDriver : global::UnityEngine.MonoBehaviour
    {
        public bool highlightInteractor;
    }
    public partial class Interactor : global::UnityEngine.Networking.NetworkBehaviour
    {
        public float maxInteractionDistance;
    }
    public static partial class LegacyResourcesAPI
    {
        public static T Load<T>(string path) where T : Object { return null; }
    }
    public partial class LocalUser
    {
        public CharacterBody cachedBody { get => default; set { } }
        public UserProfile userProfile { get => default; set { } }
    }
    public static partial class LocalUserManager
    {
        public static LocalUser GetFirstLocalUser() { throw new System.NotImplementedException(); }
    }
    public partial class MinionOwnership : global::UnityEngine.Networking.NetworkBehaviour
    {
        public MinionOwnership.MinionGroup group { get => default; set { } }
        public partial class MinionGroup
        {
            public bool isMinion { get => default; set { } }
        }
    }
    public partial class ModelLocator : global::UnityEngine.MonoBehaviour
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
    public partial class NetworkUser : global::UnityEngine.Networking.NetworkBehaviour
    {
        public Player inputPlayer { get => default; set { } }
        public static ReadOnlyCollection<NetworkUser> readOnlyInstancesList { get => default; set { } }
        public Color32 userColor { get => default; set { } }
        public string userName { get => default; set { } }
    }
    public partial class PlayerCharacterMasterController : global::UnityEngine.Networking.NetworkBehaviour
    {
        public static ReadOnlyCollection<PlayerCharacterMasterController> instances { get => default; set { } }
        public CharacterMaster master { get => default; set { } }
        public NetworkUser networkUser { get => default; set { } }
    }
    public partial class RagdollController : global::UnityEngine.MonoBehaviour
    {
        public Transform[] bones;
        public MonoBehaviour[] componentsToDisableOnRagdoll;
    }
    public partial class RailMotor : global::UnityEngine.MonoBehaviour
    {
        public Vector3 inputMoveVector;
    }
    public partial class RootMotionAccumulator : global::UnityEngine.MonoBehaviour
    {
    }
    public partial class SfxLocator : global::UnityEngine.MonoBehaviour
    {
        public string aliveLoopStart;
        public string aliveLoopStop;
        public string barkSound;
        public string deathSound;
        public string fallDamageSound;
        public string landingSound;
        public string openSound;
    }
    public partial class SkillLocator : global::UnityEngine.MonoBehaviour
    {
        public void ApplyAmmoPack() => On.RoR2.SkillLocator.ApplyAmmoPack_Chain((s) => s.ApplyAmmoPackBody())(this);
        private void ApplyAmmoPackBody() { }
        public SkillLocator.PassiveSkill passiveSkill;
        public GenericSkill primary;
        public GenericSkill secondary;
        public GenericSkill special;
        public GenericSkill utility;
        public GenericSkill FindSkillByFamilyName(string skillFamilyName) { throw new System.NotImplementedException(); }
        public GenericSkill GetSkillAtIndex(int index) { throw new System.NotImplementedException(); }
        public partial struct PassiveSkill
        {
            public bool enabled;
        }
    }
    public enum SkillSlot : int { None = -1, Primary = 0 }
    public partial class TeamComponent : global::UnityEngine.Networking.NetworkBehaviour
    {
        public bool hideAllyCardDisplay;
        public TeamIndex teamIndex { get => default; set { } }
    }
    public enum TeamIndex : sbyte { Monster = 2, None = -1, Player = 1 }
    public partial class TeamManager : global::UnityEngine.Networking.NetworkBehaviour
    {
        public void SetTeamExperience(global::RoR2.TeamIndex teamIndex, ulong newExperience) => On.RoR2.TeamManager.SetTeamExperience_Chain((s, teamIndex, newExperience) => s.SetTeamExperienceBody(teamIndex, newExperience))(this, teamIndex, newExperience);
        private void SetTeamExperienceBody(global::RoR2.TeamIndex teamIndex, ulong newExperience) { }
        public ulong GetTeamExperience(TeamIndex teamIndex) { throw new System.NotImplementedException(); }
    }
    public static partial class TeleportHelper
    {
        public static void TeleportBody(CharacterBody body, Vector3 targetFootPosition) { }
        public static void TeleportGameObject(GameObject gameObject, Vector3 newPosition) { }
    }
}
