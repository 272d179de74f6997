// Stand-in for RoR2's EntityStates: the states an EntityStateMachine runs. EntityState gives a state its
// machine (`outer`), the body's common components and its ages (FixedUpdate advances fixedAge, Update
// advances age); BaseState reads the body's stats on enter; GenericCharacterMain is the main state of a
// character: each fixed step it gathers the input bank's inputs, moves (CharacterMotor.moveDirection,
// CharacterDirection.moveVector), jumps (ProcessJump, hooked), sprints while the sprint input is held and
// executes skills from the skill buttons (PerformInputs, hooked; it also clears the jump/sprint inputs it
// has consumed). StunState holds the body still for stunDuration, then returns to the main state.
// GenericCharacterDeath stops the body and destroys it 2 s later on the server.
// SerializableEntityStateType names a state type by its assembly-qualified name (`_typeName`).
using System;
using System.Collections.Generic;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

namespace EntityStates
{
    public partial class EntityState
    {
        public EntityStateMachine outer;

        public float fixedAge { get; set; }
        public float age { get; set; }

        protected GameObject gameObject => outer.gameObject;
        protected Transform transform => outer.transform;
        protected CharacterBody characterBody => outer.commonComponents.characterBody;
        protected CharacterMotor characterMotor => outer.commonComponents.characterMotor;
        protected CharacterDirection characterDirection => outer.commonComponents.characterDirection;
        protected InputBankTest inputBank => outer.commonComponents.inputBank;
        protected SkillLocator skillLocator => outer.commonComponents.skillLocator;
        protected HealthComponent healthComponent => outer.commonComponents.healthComponent;
        protected TeamComponent teamComponent => outer.commonComponents.teamComponent;
        protected RailMotor railMotor => outer.commonComponents.railMotor;
        protected bool isAuthority => outer != null && EntityStateMachine.HasEffectiveAuthority(outer.networkIdentity);

        protected static void Destroy(Object obj) => Object.Destroy(obj);
        protected T GetComponent<T>() where T : Component => outer.GetComponent<T>();

        public virtual void OnEnter() { }
        public virtual void OnExit() { }
        public virtual void FixedUpdate() => fixedAge += Time.fixedDeltaTime;
        public virtual void Update() => age += Time.deltaTime;
        public virtual InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Any;
    }

    // The state of a machine before its initial state is set
    internal sealed class Uninitialized : EntityState
    {
    }

    public partial class BaseState : EntityState
    {
        protected float attackSpeedStat = 1f;
        protected float damageStat;
        protected float critStat;
        protected float moveSpeedStat;

        public override void OnEnter()
        {
            base.OnEnter();
            if (characterBody)
            {
                attackSpeedStat = characterBody.attackSpeed;
                damageStat = characterBody.damage;
                critStat = characterBody.crit;
                moveSpeedStat = characterBody.moveSpeed;
            }
        }

        protected Ray GetAimRay() => inputBank ? inputBank.GetAimRay() : new Ray(transform.position, transform.forward);

        // crit is a percentage chance
        protected bool RollCrit() => characterBody && UnityEngine.Random.value * 100f < critStat;

        // The body faces its aim for the duration (snap: at once)
        protected void StartAimMode(float duration = 2, bool snap = false)
        {
            if (characterDirection && snap) characterDirection.forward = GetAimRay().direction;
            if (characterBody) characterBody.SetAimTimer(duration);
        }
    }

    public partial class BaseSkillState : BaseState
    {
        public GenericSkill activatorSkillSlot { get; set; }
    }

    public partial class BaseCharacterMain : BaseState
    {
    }

    public partial class GenericCharacterMain : BaseCharacterMain
    {
        private Vector3 moveVector;
        private Vector3 aimDirection = Vector3.forward;
        private bool jumpInputReceived;
        private bool sprintInputReceived;

        public override void OnEnter() => base.OnEnter();
        public override void Update() => base.Update();

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            GatherInputs();
            HandleMovements();
            PerformInputs();
        }

        public override void OnExit()
        {
            if (characterMotor) characterMotor.moveDirection = Vector3.zero;
            if (characterDirection) characterDirection.moveVector = Vector3.zero;
            if (railMotor) railMotor.inputMoveVector = Vector3.zero;
            base.OnExit();
        }

        private void GatherInputs()
        {
            if (!inputBank) return;
            moveVector = inputBank.moveVector;
            aimDirection = inputBank.aimDirection;
            jumpInputReceived = inputBank.jump.justPressed;
            sprintInputReceived |= inputBank.sprint.down;
        }

        private void HandleMovements()
        {
            if (characterMotor) characterMotor.moveDirection = moveVector;
            if (railMotor) railMotor.inputMoveVector = moveVector;
            if (!railMotor && characterDirection)
                characterDirection.moveVector = characterBody && characterBody.shouldAim ? aimDirection : moveVector;
            if (!isAuthority) return;
            ProcessJump();
            if (characterBody) characterBody.isSprinting = sprintInputReceived && moveVector.magnitude > 0.5f;
        }

        public void PerformInputs() => On.EntityStates.GenericCharacterMain.PerformInputs_Chain((s) => s.PerformInputsBody())(this);
        private void PerformInputsBody()
        {
            if (!isAuthority) return;
            if (skillLocator && inputBank)
            {
                HandleSkill(skillLocator.primary, inputBank.skill1);
                HandleSkill(skillLocator.secondary, inputBank.skill2);
                HandleSkill(skillLocator.utility, inputBank.skill3);
                HandleSkill(skillLocator.special, inputBank.skill4);
            }
            jumpInputReceived = false;
            sprintInputReceived = false;
        }

        private static void HandleSkill(GenericSkill skill, InputBankTest.ButtonState button)
        {
            if (skill && (button.justPressed || (button.down && !skill.mustKeyPress))) skill.ExecuteIfReady();
        }

        public void ProcessJump() => On.EntityStates.GenericCharacterMain.ProcessJump_Chain((s) => s.ProcessJumpBody())(this);
        private void ProcessJumpBody()
        {
            if (!characterMotor || !characterBody || !jumpInputReceived || characterMotor.jumpCount >= characterBody.maxJumpCount) return;
            // jumps beyond the body's own count are bonus (feather) jumps
            bool bonusJump = characterMotor.jumpCount >= characterBody.baseJumpCount;
            float bonus = bonusJump ? 1.5f : 1f;
            ApplyJumpVelocity(characterMotor, characterBody, bonus, bonus);
            Animator animator = characterDirection ? characterDirection.modelAnimator : null;
            if (animator)
            {
                int layer = animator.GetLayerIndex("Body");
                if (layer >= 0)
                    animator.CrossFadeInFixedTime(characterMotor.jumpCount == 0 || characterBody.baseJumpCount == 1 ? "Jump" : "BonusJump", 0.1f, layer);
            }
            if (bonusJump)
                EffectManager.SpawnEffect(LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/FeatherEffect"), new EffectData { origin = characterBody.footPosition }, true);
            else if (characterMotor.jumpCount > 0)
                EffectManager.SpawnEffect(LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/ImpactEffects/CharacterLandImpact"), new EffectData { origin = characterBody.footPosition, scale = characterBody.radius }, true);
            characterMotor.jumpCount++;
        }

        // Horizontal speed along the move direction and vertical speed of the body's jump power
        public static void ApplyJumpVelocity(CharacterMotor characterMotor, CharacterBody characterBody, float horizontalBonus, float verticalBonus, bool vault = false)
        {
            Vector3 direction = characterMotor.moveDirection;
            if (vault) characterMotor.velocity = direction;
            else
            {
                direction.y = 0f;
                characterMotor.velocity = direction.normalized * characterBody.moveSpeed * horizontalBonus;
                characterMotor.velocity.y = characterBody.jumpPower * verticalBonus;
            }
            characterMotor.Motor.ForceUnground(0.1f);
        }
    }

    public partial class StunState : BaseState
    {
        public float stunDuration = 0.35f;

        public override void OnEnter()
        {
            base.OnEnter();
            if (characterMotor) characterMotor.moveDirection = Vector3.zero;
            if (characterDirection) characterDirection.moveVector = Vector3.zero;
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (isAuthority && fixedAge >= stunDuration) outer.SetNextStateToMain();
        }

        public override void OnExit() => base.OnExit();

        public override InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Stun;
    }

    public partial class GenericCharacterDeath : BaseState
    {
        public const float BodyDestroyDelay = 2f;
        private bool m_destroyed;

        public override void OnEnter()
        {
            base.OnEnter();
            if (characterMotor)
            {
                characterMotor.moveDirection = Vector3.zero;
                characterMotor.velocity.x = characterMotor.velocity.z = 0f;
            }
            if (characterDirection) characterDirection.moveVector = Vector3.zero;
            if (characterBody) characterBody.isSprinting = false;
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (NetworkServer.active && !m_destroyed && fixedAge >= BodyDestroyDelay)
            {
                m_destroyed = true;
                Destroy(gameObject);
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Death;
    }

    /// <summary>
    /// This stub has only four priorities; RoR2's enum also has Skill, Pain, Frozen and Vehicle
    /// between these, which keep the same values there.
    /// </summary>
    public enum InterruptPriority : int { Any = 0, PrioritySkill = 2, Stun = 4, Death = 7 }

    public partial struct SerializableEntityStateType
    {
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        [SerializeField] private string _typeName;

        public SerializableEntityStateType(Type stateType)
        {
            _typeName = "";
            this.stateType = stateType;
        }

        public string typeName => _typeName ?? "";

        // The named type, when it is an EntityState
        public Type stateType
        {
            get
            {
                if (string.IsNullOrEmpty(_typeName)) return null;
                lock (s_types)
                {
                    if (s_types.TryGetValue(_typeName, out Type type)) return type;
                    type = Type.GetType(_typeName);
                    if (type == null || !type.IsSubclassOf(typeof(EntityState))) return null;
                    return s_types[_typeName] = type;
                }
            }
            set => _typeName = value != null && value.IsSubclassOf(typeof(EntityState)) ? value.AssemblyQualifiedName : "";
        }
    }
}
