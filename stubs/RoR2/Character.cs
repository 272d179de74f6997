// Stand-in for RoR2's character bodies and what moves and shows them (the state machines and skills are in
// CharacterStates.cs, players and teams in CharacterPlayers.cs, the game's prefabs in CharacterPrefabs.cs).
// CharacterBody: stats = base + level bonus x (level - 1), level = its team's level (TeamManager), the
// sprint multiplier on moveSpeed, the armor of its buffs (BuffCatalog); RecalculateStats runs at Start, on
// buff and sprint changes and on level-ups (the HealthComponent follows maxHealth/maxShield). Buff stacks
// are counted by BuffIndex; timed stacks expire. outOfCombat: 5 s after the body last dealt or took damage
// or used a combat skill; outOfDanger: 7 s after it last took damage (the damage code calls
// OnDealtDamage/OnTookDamage). OnDeathStart disables the body, posts its death sound, tells its master.
// CharacterMaster spawns its body from bodyPrefab (a player's body with the player's connection as
// authority, wearing the skin and skill variants of the player's loadout) and respawns it; a master
// without a player is destroyed 1 s after its body died.
// CharacterMotor is simulated after each fixed step: it accelerates toward moveDirection x moveSpeed (air
// control in the air), applies gravity (Physics.gravity, off while an anti-gravity granter is channeled)
// and moves the body. The stage's floor is the plane y = 0: a body's foot (its capsule's bottom) never
// goes below it, and touching it while not moving up (and not forced off the ground) grounds the body;
// landing resets jumpCount and posts the landing sound. CharacterDirection turns the model
// (targetTransform) toward moveVector at turnSpeed. CameraTargetParams blends the overrides it is given
// (by priority, over their transition times) into currentCameraParamsData; activeOverrides lists them.
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using KinematicCharacterController;
using RoR2.Skills;
using StandIn;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public partial class CharacterBody : NetworkBehaviour
    {
        public const float OutOfCombatDelay = 5f;
        public const float OutOfDangerDelay = 7f;

        public Transform aimOriginTransform;
        public float baseAcceleration = 80f;
        public float baseArmor;
        public float baseAttackSpeed = 1f;
        public float baseCrit = 1f;
        public float baseDamage = 12f;
        public int baseJumpCount = 1;
        public float baseJumpPower = 15f;
        public float baseMaxHealth = 100f;
        public float baseMaxShield;
        public float baseMoveSpeed = 7f;
        public string baseNameToken;
        public float baseRegen = 1f;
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
        public float sprintingSpeedMultiplier = 1.45f;
        public string subtitleNameToken;
        public bool wasLucky;

        private GameObject m_masterObject;
        private bool m_isSprinting;
        private float m_aimTimer;
        private float m_outOfCombatStopwatch = OutOfDangerDelay;
        private float m_outOfDangerStopwatch = OutOfDangerDelay;
        private readonly Dictionary<BuffIndex, int> m_buffCounts = new Dictionary<BuffIndex, int>();
        private readonly List<KeyValuePair<BuffIndex, float>> m_timedBuffs = new List<KeyValuePair<BuffIndex, float>>();
        private HurtBoxGroup m_hurtBoxGroup;

        public float level { get; private set; } = 1f;
        public float maxHealth { get; private set; }
        public float maxShield { get; private set; }
        public float acceleration { get; private set; }
        public float armor { get; private set; }
        public float attackSpeed { get; private set; } = 1f;
        public float crit { get; private set; }
        public float damage { get; private set; }
        public float jumpPower { get; private set; }
        public int maxJumpCount { get; private set; }
        public float moveSpeed { get; private set; }
        public float regen { get; private set; }

        public CharacterMotor characterMotor { get; private set; }
        public HealthComponent healthComponent { get; private set; }
        public SkillLocator skillLocator { get; private set; }
        public ModelLocator modelLocator { get; private set; }
        public InputBankTest inputBank { get; private set; }
        public TeamComponent teamComponent { get; private set; }
        internal HurtBox mainHurtBox { get; private set; }

        // The master that spawned this body
        public GameObject masterObject { get => m_masterObject; internal set => m_masterObject = value; }
        public CharacterMaster master => m_masterObject ? m_masterObject.GetComponent<CharacterMaster>() : null;
        public Inventory inventory => master ? master.inventory : null;
        public bool isPlayerControlled => master && master.playerCharacterMasterController;
        public bool isBoss => master && master.isBoss;

        public bool isSprinting
        {
            get => m_isSprinting;
            set { if (m_isSprinting == value) return; m_isSprinting = value; RecalculateStats(); }
        }

        public bool outOfCombat => m_outOfCombatStopwatch >= OutOfCombatDelay;
        public bool outOfDanger => m_outOfDangerStopwatch >= OutOfDangerDelay;
        public bool shouldAim => m_aimTimer > 0f;

        public Vector3 corePosition => (overrideCoreTransform ? overrideCoreTransform : mainHurtBox ? mainHurtBox.transform : transform).position;
        public Vector3 footPosition => transform.position + Vector3.down * CharacterMotor.CenterToFoot(gameObject);
        public float radius
        {
            get
            {
                CapsuleCollider capsule = CharacterMotor.GetCapsule(gameObject);
                return capsule ? capsule.radius : 1f;
            }
        }

        private void Awake()
        {
            characterMotor = GetComponent<CharacterMotor>();
            healthComponent = GetComponent<HealthComponent>();
            skillLocator = GetComponent<SkillLocator>();
            modelLocator = GetComponent<ModelLocator>();
            inputBank = GetComponent<InputBankTest>();
            teamComponent = GetComponent<TeamComponent>();
            OnModelChanged(modelLocator ? modelLocator.modelTransform : null);
        }

        private void Start() => RecalculateStats();

        private void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            m_outOfCombatStopwatch += dt;
            m_outOfDangerStopwatch += dt;
            m_aimTimer = Mathf.Max(0f, m_aimTimer - dt);
            for (int i = m_timedBuffs.Count - 1; i >= 0; i--)
            {
                var timed = m_timedBuffs[i];
                float remaining = timed.Value - dt;
                if (remaining > 0f) { m_timedBuffs[i] = new KeyValuePair<BuffIndex, float>(timed.Key, remaining); continue; }
                m_timedBuffs.RemoveAt(i);
                RemoveBuff(timed.Key);
            }
        }

        // The damage code's calls: this body dealt damage / took damage
        internal void OnDealtDamage() => m_outOfCombatStopwatch = 0f;
        internal void OnTookDamage() { m_outOfCombatStopwatch = 0f; m_outOfDangerStopwatch = 0f; }

        internal void SetAimTimer(float duration) => m_aimTimer = duration;

        public void RecalculateStats() => On.RoR2.CharacterBody.RecalculateStats_Chain((s) => s.RecalculateStatsBody())(this);
        /// <summary>
        /// Items in the inventory add nothing to any stat here, so maxJumpCount is always
        /// baseJumpCount. The game's RecalculateStats adds the bonuses of the items held.
        /// </summary>
        private void RecalculateStatsBody()
        {
            level = TeamManager.instance && teamComponent ? TeamManager.instance.GetTeamLevel(teamComponent.teamIndex) : 1f;
            float levels = level - 1f;
            maxHealth = baseMaxHealth + levelMaxHealth * levels;
            maxShield = baseMaxShield + levelMaxShield * levels;
            regen = baseRegen + levelRegen * levels;
            moveSpeed = (baseMoveSpeed + levelMoveSpeed * levels) * (isSprinting ? sprintingSpeedMultiplier : 1f);
            acceleration = baseMoveSpeed > 0f ? baseAcceleration * moveSpeed / baseMoveSpeed : baseAcceleration;
            jumpPower = baseJumpPower + levelJumpPower * levels;
            maxJumpCount = baseJumpCount;
            damage = baseDamage + levelDamage * levels;
            attackSpeed = baseAttackSpeed + levelAttackSpeed * levels;
            crit = baseCrit + levelCrit * levels;
            armor = baseArmor + levelArmor * levels + BuffCatalog.GetArmorFromBuffs(this);
        }

        public int GetBuffCount(BuffIndex buffType) => m_buffCounts.TryGetValue(buffType, out int count) ? count : 0;
        public bool HasBuff(BuffIndex buffType) => GetBuffCount(buffType) > 0;
        public bool HasBuff(BuffDef buffDef) => buffDef && HasBuff(buffDef.buffIndex);

        public void AddBuff(BuffIndex buffType)
        {
            m_buffCounts[buffType] = GetBuffCount(buffType) + 1;
            RecalculateStats();
        }

        public void RemoveBuff(BuffIndex buffType)
        {
            int count = GetBuffCount(buffType);
            if (count <= 0) return;
            if (count == 1) m_buffCounts.Remove(buffType); else m_buffCounts[buffType] = count - 1;
            RecalculateStats();
        }

        // One more stack, removed after the duration
        public void AddTimedBuff(BuffIndex buffType, float duration)
        {
            // Here every call adds one more stack with its own timer, whatever the buff. In the
            // game, a buff that cannot stack has its existing timer refreshed instead.
            AddBuff(buffType);
            m_timedBuffs.Add(new KeyValuePair<BuffIndex, float>(buffType, duration));
        }

        public void OnSkillActivated(global::RoR2.GenericSkill skill) => On.RoR2.CharacterBody.OnSkillActivated_Chain((s, skill) => s.OnSkillActivatedBody(skill))(this, skill);
        private void OnSkillActivatedBody(global::RoR2.GenericSkill skill)
        {
            if (skill && skill.isCombatSkill) m_outOfCombatStopwatch = 0f;
        }

        public void OnDeathStart() => On.RoR2.CharacterBody.OnDeathStart_Chain((s) => s.OnDeathStartBody())(this);
        private void OnDeathStartBody()
        {
            enabled = false;
            isSprinting = false;
            SfxLocator sfx = GetComponent<SfxLocator>();
            if (sfx && !string.IsNullOrEmpty(sfx.deathSound)) AkSoundEngine.PostEvent(sfx.deathSound, gameObject);
            CharacterMaster myMaster = master;
            if (myMaster) myMaster.OnBodyDeath(this);
        }

        // The model's hurt boxes: the main one is the body's core unless overrideCoreTransform is set
        private void OnModelChanged(Transform modelTransform)
        {
            m_hurtBoxGroup = modelTransform ? modelTransform.GetComponent<HurtBoxGroup>() : null;
            mainHurtBox = m_hurtBoxGroup ? m_hurtBoxGroup.mainHurtBox : null;
        }

        internal void InvokeOnModelChanged(Transform modelTransform) => OnModelChanged(modelTransform);

        [System.Flags] public enum BodyFlags : uint { None = 0, ResistantToAOE = 8 }
    }

    public partial class CharacterMaster : NetworkBehaviour
    {
        public GameObject bodyPrefab;
        public bool isBoss;
        [SerializeField] private TeamIndex _teamIndex = TeamIndex.Monster;

        private GameObject m_bodyObject;

        public Inventory inventory { get; private set; }
        public MinionOwnership minionOwnership { get; private set; }
        public PlayerCharacterMasterController playerCharacterMasterController { get; private set; }

        public TeamIndex teamIndex
        {
            get => _teamIndex;
            set
            {
                _teamIndex = value;
                CharacterBody body = GetBody();
                if (body && body.teamComponent) body.teamComponent.teamIndex = value;
            }
        }

        private void Awake()
        {
            inventory = GetComponent<Inventory>();
            minionOwnership = GetComponent<MinionOwnership>();
            playerCharacterMasterController = GetComponent<PlayerCharacterMasterController>();
        }

        public CharacterBody GetBody() => m_bodyObject ? m_bodyObject.GetComponent<CharacterBody>() : null;
        public GameObject GetBodyObject() => m_bodyObject ? m_bodyObject : null;

        // Instantiates bodyPrefab as this master's body and spawns it on the network
        public CharacterBody SpawnBody(Vector3 position, Quaternion rotation)
        {
            if (m_bodyObject) { Debug.LogError(name + " already has a body"); return null; }
            if (!bodyPrefab) { Debug.LogError(name + " has no bodyPrefab"); return null; }
            GameObject bodyObject = Instantiate(bodyPrefab, position, rotation);
            CharacterBody body = bodyObject.GetComponent<CharacterBody>();
            if (body) body.masterObject = gameObject;
            TeamComponent team = bodyObject.GetComponent<TeamComponent>();
            if (team) team.teamIndex = teamIndex;
            m_bodyObject = bodyObject;
            if (body) ApplyLoadout(body);
            NetworkConnection owner = playerCharacterMasterController ? playerCharacterMasterController.connection : null;
            if (owner != null) NetworkServer.SpawnWithClientAuthority(bodyObject, owner);
            else NetworkServer.Spawn(bodyObject);
            return body;
        }

        // A player's body wears the skin and skill variants chosen in the player's profile
        private void ApplyLoadout(CharacterBody body)
        {
            UserProfile profile = playerCharacterMasterController && playerCharacterMasterController.networkUser && playerCharacterMasterController.networkUser.localUser != null
                ? playerCharacterMasterController.networkUser.localUser.userProfile : null;
            if (profile == null || profile.loadout == null) return;
            BodyIndex bodyIndex = BodyCatalog.FindBodyIndex(bodyPrefab);
            if (bodyIndex == BodyIndex.None) return;
            Loadout.BodyLoadoutManager loadout = profile.loadout.bodyLoadoutManager;
            body.skinIndex = loadout.GetSkinIndex(bodyIndex);
            GenericSkill[] skills = body.GetComponents<GenericSkill>();
            for (int i = 0; i < skills.Length; i++)
            {
                SkillFamily family = skills[i].skillFamily;
                if (!family || family.variants == null) continue;
                uint variant = loadout.GetSkillVariant(bodyIndex, i, family.defaultVariantIndex);
                if (variant < family.variants.Length && family.variants[variant].skillDef && family.variants[variant].skillDef != skills[i].skillDef)
                    skills[i].SetSkillInternal(family.variants[variant].skillDef);
            }
        }

        public void DestroyBody()
        {
            if (m_bodyObject) Destroy(m_bodyObject);
            m_bodyObject = null;
        }

        // A new body at args.footPosition, the old one destroyed
        public CharacterBody Respawn(ref global::RoR2.CharacterMaster.RespawnArgs args) => On.RoR2.CharacterMaster.Respawn_refRespawnArgs_Chain((global::RoR2.CharacterMaster s, ref global::RoR2.CharacterMaster.RespawnArgs args) => s.RespawnBody(ref args))(this, ref args);
        private CharacterBody RespawnBody(ref global::RoR2.CharacterMaster.RespawnArgs args)
        {
            DestroyBody();
            if (!bodyPrefab) return null;
            Quaternion rotation = args.rotation;
            if (rotation.x == 0f && rotation.y == 0f && rotation.z == 0f && rotation.w == 0f) rotation = Quaternion.identity;
            return SpawnBody(args.footPosition + Vector3.up * CharacterMotor.CenterToFoot(bodyPrefab), rotation);
        }

        // A master without a player goes with its dead body
        internal void OnBodyDeath(CharacterBody body)
        {
            if (body.gameObject != m_bodyObject) return;
            if (!playerCharacterMasterController) Destroy(gameObject, 1f);
        }

        public partial struct RespawnArgs
        {
            public Vector3 footPosition;
            public Quaternion rotation;
            public bool wasRevivedMidStage;
        }
    }

    public partial struct CharacterGravityParameters
    {
        public int channeledAntiGravityGranterCount;
    }

    public partial class CharacterMotor : BaseCharacterController
    {
        private const float FloorEpsilon = 1e-3f;
        private static readonly List<CharacterMotor> s_enabled = new List<CharacterMotor>();

        static CharacterMotor()
        {
            Engine.AfterFixedUpdate += () =>
            {
                foreach (CharacterMotor motor in s_enabled.ToArray())
                    if (motor && motor.enabled && motor.gameObject.activeInHierarchy) motor.Simulate(Time.fixedDeltaTime);
            };
            Engine.OnReset += s_enabled.Clear;
        }

        public float airControl = 0.25f;
        public CharacterDirection characterDirection;
        public bool disableAirControlUntilCollision;
        public bool generateParametersOnAwake = true;
        public int jumpCount;
        public float mass = 100f;
        public bool muteWalkMotion;
        public Vector3 rootMotion;
        public Vector3 velocity;
        public float walkSpeedPenaltyCoefficient = 1f;

        private CharacterBody m_body;
        private bool m_hasSimulated;

        public CharacterGravityParameters gravityParameters { get; set; }
        public bool useGravity => gravityParameters.channeledAntiGravityGranterCount <= 0;
        public bool isGrounded { get; private set; }
        public Vector3 moveDirection { get; set; }

        private void Awake()
        {
            m_body = GetComponent<CharacterBody>();
            if (!Motor)
            {
                KinematicCharacterMotor motor = GetComponent<KinematicCharacterMotor>();
                if (motor) SetupCharacterMotor(motor);
            }
        }

        private void OnEnable() { if (!s_enabled.Contains(this)) s_enabled.Add(this); }
        private void OnDisable() => s_enabled.Remove(this);

        internal static CapsuleCollider GetCapsule(GameObject body)
        {
            KinematicCharacterMotor motor = body.GetComponent<KinematicCharacterMotor>();
            return motor && motor.Capsule ? motor.Capsule : body.GetComponent<CapsuleCollider>();
        }

        // From the body's position down to its foot (the bottom of its capsule)
        internal static float CenterToFoot(GameObject body)
        {
            CapsuleCollider capsule = GetCapsule(body);
            return capsule ? capsule.height * 0.5f - capsule.center.y : 0f;
        }

        private void Simulate(float dt)
        {
            float speed = (m_body ? m_body.moveSpeed : 0f) * walkSpeedPenaltyCoefficient;
            float accel = m_body ? m_body.acceleration : 0f;
            bool flying = !useGravity;
            if (!isGrounded && !flying) accel *= disableAirControlUntilCollision ? 0f : airControl;
            Vector3 target = moveDirection * speed;
            if (flying) velocity = Vector3.MoveTowards(velocity, target, accel * dt);
            else
            {
                Vector3 horizontal = Vector3.MoveTowards(new Vector3(velocity.x, 0f, velocity.z), new Vector3(target.x, 0f, target.z), accel * dt);
                velocity = new Vector3(horizontal.x, isGrounded ? velocity.y : velocity.y + Physics.gravity.y * dt, horizontal.z);
            }

            Vector3 displacement = velocity * dt + rootMotion;
            rootMotion = Vector3.zero;
            if (Motor) Motor.Simulate(displacement, dt);
            else transform.position += displacement;

            // The floor
            float footY = transform.position.y - CenterToFoot(gameObject);
            // Here the plane y = 0 is a floor for every body. The game has no such plane: bodies
            // are grounded on the stage's colliders through the kinematic character motor.
            if (footY < 0f) transform.position += Vector3.up * -footY;
            bool touching = footY <= FloorEpsilon && velocity.y <= 0f;
            if (touching) velocity.y = 0f;
            bool grounded = touching && !(Motor && Motor.MustUnground);
            if (grounded && !isGrounded) OnLanded();
            isGrounded = grounded;
            m_hasSimulated = true;
        }

        private void OnLanded()
        {
            jumpCount = 0;
            disableAirControlUntilCollision = false;
            SfxLocator sfx = GetComponent<SfxLocator>();
            if (m_hasSimulated && sfx && !string.IsNullOrEmpty(sfx.landingSound)) AkSoundEngine.PostEvent(sfx.landingSound, gameObject);
        }
    }

    public partial class CharacterDirection : NetworkBehaviour
    {
        public bool driveFromRootRotation;
        public Animator modelAnimator;
        public Vector3 moveVector;
        public Transform overrideAnimatorForwardTransform;
        public RootMotionAccumulator rootMotionAccumulator;
        public Transform targetTransform;
        public float turnSpeed = 360f;

        private float m_yaw;

        // The horizontal direction the model faces
        public Vector3 forward
        {
            get => Quaternion.Euler(0f, m_yaw, 0f) * Vector3.forward;
            set
            {
                if (value.x * value.x + value.z * value.z < 1e-8f) return;
                m_yaw = Mathf.Atan2(value.x, value.z) * Mathf.Rad2Deg;
                ApplyYaw();
            }
        }

        private void Awake() => m_yaw = (targetTransform ? targetTransform : transform).eulerAngles.y;

        private void Update()
        {
            if (moveVector.x * moveVector.x + moveVector.z * moveVector.z < 1e-8f) return;
            float target = Mathf.Atan2(moveVector.x, moveVector.z) * Mathf.Rad2Deg;
            float delta = Mathf.Repeat(target - m_yaw + 180f, 360f) - 180f;
            float step = turnSpeed * Time.deltaTime;
            m_yaw += Mathf.Abs(delta) <= step ? delta : Mathf.Sign(delta) * step;
            ApplyYaw();
        }

        private void ApplyYaw()
        {
            if (targetTransform) targetTransform.rotation = Quaternion.Euler(0f, m_yaw, 0f);
        }
    }

    public partial class InputBankTest : MonoBehaviour
    {
        public InputBankTest.ButtonState jump;
        public Vector3 moveVector;
        public InputBankTest.ButtonState skill1;
        public InputBankTest.ButtonState skill2;
        public InputBankTest.ButtonState skill3;
        public InputBankTest.ButtonState skill4;
        public InputBankTest.ButtonState sprint;

        private Vector3 m_aimDirection = Vector3.forward;
        private CharacterBody m_body;

        public Vector3 aimDirection { get => m_aimDirection; set => m_aimDirection = value.normalized; }
        public Vector3 aimOrigin => m_body && m_body.aimOriginTransform ? m_body.aimOriginTransform.position : transform.position;

        private void Awake()
        {
            m_body = GetComponent<CharacterBody>();
            m_aimDirection = transform.forward;
        }

        public Ray GetAimRay() => new Ray(aimOrigin, aimDirection);

        // A button's state as of its last push: held, and whether it was held at the push before
        public partial struct ButtonState
        {
            public bool down;
            public bool wasDown;
            public bool justPressed => down && !wasDown;
            public void PushState(bool newState) { wasDown = down; down = newState; }
        }
    }

    public partial class ModelLocator : MonoBehaviour
    {
        public bool autoUpdateModelTransform = true;
        public bool dontDetatchFromParent;
        public bool dontReleaseModelOnDeath;
        public Transform modelBaseTransform;
        public bool noCorpse;
        public bool normalizeToFloor;
        public bool preserveModel;
        [SerializeField] private Transform _modelTransform;

        public Transform modelTransform
        {
            get => _modelTransform;
            set
            {
                _modelTransform = value;
                CharacterBody body = GetComponent<CharacterBody>();
                if (body) body.InvokeOnModelChanged(value);
            }
        }
    }

    public partial class CharacterModel : MonoBehaviour
    {
        public bool autoPopulateLightInfos;
        public CharacterModel.RendererInfo[] baseRendererInfos = new RendererInfo[0];
        public CharacterBody body;
        public int invisibilityCount;
        public ItemDisplayRuleSet itemDisplayRuleSet;
        public List<TemporaryOverlayInstance> temporaryOverlays = new List<TemporaryOverlayInstance>();

        public partial struct LightInfo
        {
        }

        public partial struct RendererInfo
        {
        }
    }

    public partial class AimAnimator : MonoBehaviour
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

        public enum AimType : int { Direct = 0, Smart = 1 }
    }

    public partial struct BlendableVector3
    {
        public float alpha;
        public Vector3 value;

        public static implicit operator BlendableVector3(Vector3 v) => new BlendableVector3 { value = v, alpha = 1f };
    }

    public partial struct CharacterCameraParamsData
    {
        public static CharacterCameraParamsData basic = new CharacterCameraParamsData { idealLocalCameraPos = new Vector3(0f, 0f, -5f) };

        public BlendableVector3 idealLocalCameraPos;
    }

    public partial class CharacterCameraParams : ScriptableObject
    {
        public CharacterCameraParamsData data = CharacterCameraParamsData.basic;
    }

    public partial class CameraTargetParams : MonoBehaviour
    {
        public CharacterCameraParams cameraParams;
        public Transform cameraPivotTransform;
        public CharacterCameraParamsData currentCameraParamsData;
        public bool dontRaycastToPivot;
        public Vector2 recoil;

        private const float RecoilDecayPerSecond = 10f;
        private static int s_nextOverrideId = 1;

        // An added override: it blends in over its transition time, and out over the removal's
        private sealed class ParamsOverride
        {
            public int id;
            public CameraParamsOverrideRequest request;
            public float weight;
            public float blendRate;
            public bool removing;
        }

        private readonly List<ParamsOverride> m_overrides = new List<ParamsOverride>();

        // The requests in effect (being removed ones excluded), lowest priority first
        public IEnumerable<CameraParamsOverrideRequest> activeOverrides =>
            m_overrides.Where(o => !o.removing).OrderBy(o => o.request.priority).Select(o => o.request).ToArray();

        private void Start() => Blend(0f);
        private void Update() => Blend(Time.deltaTime);

        public CameraTargetParams.CameraParamsOverrideHandle AddParamsOverride(CameraTargetParams.CameraParamsOverrideRequest request, float transitionDuration = 0.2f)
        {
            var added = new ParamsOverride { id = s_nextOverrideId++, request = request, weight = transitionDuration > 0f ? 0f : 1f, blendRate = transitionDuration > 0f ? 1f / transitionDuration : 0f };
            m_overrides.Add(added);
            return new CameraParamsOverrideHandle(added.id);
        }

        public CameraTargetParams.CameraParamsOverrideHandle RemoveParamsOverride(CameraTargetParams.CameraParamsOverrideHandle overrideHandle, float transitionDuration = 0.2f)
        {
            ParamsOverride found = m_overrides.FirstOrDefault(o => o.id == overrideHandle.id && !o.removing);
            if (found != null)
            {
                found.removing = true;
                if (transitionDuration > 0f) found.blendRate = 1f / transitionDuration;
                else m_overrides.Remove(found);
            }
            return default;
        }

        public void AddRecoil(float verticalMin, float verticalMax, float horizontalMin, float horizontalMax)
        {
            recoil.x += Random.Range(horizontalMin, horizontalMax);
            recoil.y += Random.Range(verticalMin, verticalMax);
        }

        private void Blend(float dt)
        {
            foreach (ParamsOverride o in m_overrides.ToArray())
            {
                o.weight = Mathf.Clamp01(o.weight + (o.removing ? -1f : 1f) * o.blendRate * dt);
                if (o.removing && (o.weight <= 0f || o.blendRate <= 0f)) m_overrides.Remove(o);
            }
            CharacterCameraParamsData data = cameraParams ? cameraParams.data : CharacterCameraParamsData.basic;
            foreach (ParamsOverride o in m_overrides.OrderBy(o => o.request.priority))
            {
                BlendableVector3 pos = o.request.cameraParamsData.idealLocalCameraPos;
                data.idealLocalCameraPos.value = Vector3.Lerp(data.idealLocalCameraPos.value, pos.value, pos.alpha * o.weight);
            }
            currentCameraParamsData = data;
            float decay = RecoilDecayPerSecond * dt;
            recoil = new Vector2(Mathf.MoveTowards(recoil.x, 0f, decay), Mathf.MoveTowards(recoil.y, 0f, decay));
        }

        public partial struct AimRequest
        {
        }

        public partial struct CameraParamsOverrideHandle
        {
            internal readonly int id;
            internal CameraParamsOverrideHandle(int id) { this.id = id; }
        }

        public partial struct CameraParamsOverrideRequest
        {
            public CharacterCameraParamsData cameraParamsData;
            public float priority;
        }
    }

    public partial class MinionOwnership : NetworkBehaviour
    {
        // The group of minions this master belongs to; none in this stand-in
        public MinionOwnership.MinionGroup group { get; private set; }

        public partial class MinionGroup
        {
            public bool isMinion { get; internal set; }
        }
    }

    public static partial class TeleportHelper
    {
        public static void TeleportBody(CharacterBody body, Vector3 targetFootPosition)
        {
            Vector3 position = targetFootPosition + (body.transform.position - body.footPosition);
            if (body.characterMotor)
            {
                body.characterMotor.velocity = Vector3.zero;
                if (body.characterMotor.Motor) body.characterMotor.Motor.SetPosition(position);
                else body.transform.position = position;
            }
            else body.transform.position = position;
        }

        public static void TeleportGameObject(GameObject gameObject, Vector3 newPosition)
        {
            CharacterBody body = gameObject.GetComponent<CharacterBody>();
            if (body) TeleportBody(body, newPosition);
            else gameObject.transform.position = newPosition;
        }
    }

    public enum HullClassification : int { Human = 0 }

    // Components the mod only configures: their settings are kept as given
    public partial class AntiGravityForce : MonoBehaviour
    {
        public float antiGravityCoefficient;
    }

    public partial class FootstepHandler : MonoBehaviour
    {
        public string baseFootstepString;
        public bool enableFootstepDust;
        public GameObject footstepDustPrefab;
        public string sprintFootstepOverrideString;
    }

    public partial class InteractionDriver : MonoBehaviour
    {
        public bool highlightInteractor;
    }

    public partial class Interactor : NetworkBehaviour
    {
        public float maxInteractionDistance = 1f;
    }

    public partial class RagdollController : MonoBehaviour
    {
        public Transform[] bones;
        public MonoBehaviour[] componentsToDisableOnRagdoll;
    }

    public partial class RailMotor : MonoBehaviour
    {
        public Vector3 inputMoveVector;
    }

    public partial class RootMotionAccumulator : MonoBehaviour
    {
    }

    public partial class SfxLocator : MonoBehaviour
    {
        public string aliveLoopStart;
        public string aliveLoopStop;
        public string barkSound;
        public string deathSound;
        public string fallDamageSound;
        public string landingSound;
        public string openSound;
    }
}
