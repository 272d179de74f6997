// Stand-in for RoR2's EntityStateMachine and skill slots. An EntityStateMachine (named by customName, e.g.
// "Body") enters initialStateType at Start (unless a state was set before), runs its state's Update each
// frame and FixedUpdate each fixed step, and applies a next state (SetNextState, SetNextStateToMain,
// SetInterruptState) at its next fixed step; SetState exits the old state and enters the new one at once.
// A state may be interrupted at a priority >= its GetMinimumInterruptPriority. On destroy the state exits.
// GenericSkill holds a SkillDef of its family (the default variant from Awake; SetSkillInternal swaps it),
// with a stock up to maxStock that recharges every CalculateFinalRechargeInterval() seconds (the skill's
// interval x cooldownScale, not under 0.5 s unless it is 0; not while the skill's own state runs when it
// begins its cooldown on skill end). ExecuteIfReady asks the SkillDef. SkillLocator names a body's slots.
using System.Collections.Generic;
using System.Linq;
using EntityStates;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public partial class EntityStateMachine : MonoBehaviour
    {
        public string customName;
        public SerializableEntityStateType initialStateType;
        public SerializableEntityStateType mainStateType;
        [System.NonSerialized] public EntityStateMachine.CommonComponentCache commonComponents;

        private EntityState m_state;
        private EntityState m_nextState;

        public EntityState state => m_state;
        public NetworkIdentity networkIdentity { get; private set; }

        // Authority as RoR2 reckons it: the owner of the object, or the server for an unowned one
        internal static bool HasEffectiveAuthority(NetworkIdentity identity) =>
            identity && (identity.hasAuthority || (identity.isServer && identity.clientAuthorityOwner == null));

        internal static EntityStateMachine FindByCustomName(GameObject gameObject, string customName) =>
            gameObject.GetComponents<EntityStateMachine>().FirstOrDefault(m => m.customName == customName);

        private void Awake()
        {
            networkIdentity = GetComponent<NetworkIdentity>();
            commonComponents = new CommonComponentCache(gameObject);
            m_state = new Uninitialized { outer = this };
        }

        private void Start()
        {
            if (m_nextState != null) SetState(m_nextState);
            else if (m_state is Uninitialized && initialStateType.stateType != null) SetState(InstantiateState(initialStateType));
        }

        private void Update() => m_state?.Update();

        private void FixedUpdate()
        {
            if (m_nextState != null) SetState(m_nextState);
            m_state?.FixedUpdate();
        }

        private void OnDestroy()
        {
            EntityState exiting = m_state;
            m_state = null;
            if (exiting != null && !(exiting is Uninitialized)) exiting.OnExit();
        }

        private static EntityState InstantiateState(SerializableEntityStateType type) => (EntityState)System.Activator.CreateInstance(type.stateType);

        public void SetState(EntityState newState)
        {
            if (newState == null) { Debug.LogError(name + ": SetState(null)"); return; }
            m_nextState = null;
            newState.outer = this;
            m_state?.OnExit();
            m_state = newState;
            m_state.OnEnter();
        }

        public void SetNextState(EntityState newNextState)
        {
            newNextState.outer = this;
            m_nextState = newNextState;
        }

        public void SetNextStateToMain()
        {
            if (mainStateType.stateType == null) { Debug.LogError(name + " (" + customName + ") has no main state"); return; }
            SetNextState(InstantiateState(mainStateType));
        }

        public bool CanInterruptState(InterruptPriority interruptPriority) =>
            (m_nextState ?? m_state).GetMinimumInterruptPriority() <= interruptPriority;

        public bool SetInterruptState(EntityState newNextState, InterruptPriority interruptPriority)
        {
            if (!CanInterruptState(interruptPriority)) return false;
            SetNextState(newNextState);
            return true;
        }

        public bool HasPendingState() => m_nextState != null;

        public partial struct CommonComponentCache
        {
            public CharacterBody characterBody;
            public CharacterMotor characterMotor;
            public CharacterDirection characterDirection;
            public InputBankTest inputBank;
            public SkillLocator skillLocator;
            public HealthComponent healthComponent;
            public TeamComponent teamComponent;
            public RailMotor railMotor;
            public ModelLocator modelLocator;

            public CommonComponentCache(GameObject gameObject)
            {
                characterBody = gameObject.GetComponent<CharacterBody>();
                characterMotor = gameObject.GetComponent<CharacterMotor>();
                characterDirection = gameObject.GetComponent<CharacterDirection>();
                inputBank = gameObject.GetComponent<InputBankTest>();
                skillLocator = gameObject.GetComponent<SkillLocator>();
                healthComponent = gameObject.GetComponent<HealthComponent>();
                teamComponent = gameObject.GetComponent<TeamComponent>();
                railMotor = gameObject.GetComponent<RailMotor>();
                modelLocator = gameObject.GetComponent<ModelLocator>();
            }
        }
    }

    public partial class GenericSkill : MonoBehaviour
    {
        [SerializeField] private SkillFamily _skillFamily;
        public bool hideInCharacterSelect;
        public bool hideInLoadoutSelect;
        [System.NonSerialized] public SkillDef.BaseSkillInstanceData skillInstanceData;
        public string skillName;

        private float m_cooldownScale = 1f;

        public SkillFamily skillFamily => _skillFamily;
        public SkillDef skillDef { get; private set; }
        public CharacterBody characterBody { get; private set; }
        public int stock { get; set; }
        public int maxStock { get; private set; }
        public float rechargeStopwatch { get; set; }
        public float cooldownScale { get => m_cooldownScale; set => m_cooldownScale = value; }
        public bool mustKeyPress => skillDef && skillDef.mustKeyPress;
        public bool isCombatSkill => skillDef && skillDef.isCombatSkill;
        public string skillNameToken => skillDef ? skillDef.skillNameToken : "";
        public float cooldownRemaining => stock >= maxStock ? 0f : Mathf.Max(0f, CalculateFinalRechargeInterval() - rechargeStopwatch);

        // The machine the skill's activation state goes into
        public EntityStateMachine stateMachine => skillDef ? EntityStateMachine.FindByCustomName(gameObject, skillDef.activationStateMachineName) : null;

        private void Awake()
        {
            characterBody = GetComponent<CharacterBody>();
            if (_skillFamily) SetSkillInternal(_skillFamily.defaultSkillDef);
        }

        internal void SetSkillInternal(SkillDef newSkillDef)
        {
            skillDef = newSkillDef;
            skillInstanceData = skillDef ? skillDef.OnAssigned(this) : null;
            // Unlike the game, which adds the stock the body grants (the SkillDef's GetMaxStock
            // plus bonusStockFromBody), this stub takes the SkillDef's baseMaxStock only.
            maxStock = skillDef ? skillDef.baseMaxStock : 0;
            stock = maxStock;
            rechargeStopwatch = 0f;
        }

        /// <summary>
        /// Unlike the game, which also subtracts the slot's flat cooldown reduction before the 0.5
        /// s floor, this stub only scales the base interval: a 4 s skill at cooldownScale 0.25
        /// gives min(4, max(0.5, 1)) = 1 s.
        /// </summary>
        public float CalculateFinalRechargeInterval()
        {
            if (!skillDef) return 0f;
            float interval = skillDef.baseRechargeInterval;
            return Mathf.Min(interval, Mathf.Max(0.5f, interval * cooldownScale));
        }

        public float GetFinalRechargeInterval() => CalculateFinalRechargeInterval();

        /// <summary>
        /// The recharge runs here directly; the game calls the SkillDef's OnFixedUpdate, which runs
        /// it, so a SkillDef that overrides OnFixedUpdate has no effect in this stub.
        /// </summary>
        private void FixedUpdate()
        {
            if (!skillDef || stock >= maxStock) return;
            if (skillDef.beginSkillCooldownOnSkillEnd)
            {
                EntityStateMachine machine = stateMachine;
                if (machine && machine.state != null && machine.state.GetType() == skillDef.activationState.stateType) return;
            }
            rechargeStopwatch += Time.fixedDeltaTime;
            float interval = CalculateFinalRechargeInterval();
            if (rechargeStopwatch >= interval) Restock(interval);
        }

        private void Restock(float interval)
        {
            stock += skillDef.rechargeStock;
            rechargeStopwatch = interval > 0f ? rechargeStopwatch - interval : 0f;
            if (stock >= maxStock) { stock = maxStock; rechargeStopwatch = 0f; }
        }

        public bool IsReady() => skillDef && skillDef.IsReady(this);
        public bool CanExecute() => skillDef && skillDef.CanExecute(this);

        public bool ExecuteIfReady()
        {
            if (!CanExecute()) return false;
            skillDef.OnExecute(this);
            return true;
        }

        // An ammo pack gives back one recharge
        internal void ApplyAmmoPack()
        {
            if (!skillDef || stock >= maxStock) return;
            stock = Mathf.Min(stock + skillDef.rechargeStock, maxStock);
            if (stock >= maxStock) rechargeStopwatch = 0f;
        }
    }

    public partial class SkillLocator : MonoBehaviour
    {
        public SkillLocator.PassiveSkill passiveSkill;
        public GenericSkill primary;
        public GenericSkill secondary;
        public GenericSkill special;
        public GenericSkill utility;

        // Every GenericSkill of the body, in component order
        public GenericSkill[] allSkills => GetComponents<GenericSkill>();

        public GenericSkill FindSkillByFamilyName(string skillFamilyName) =>
            allSkills.FirstOrDefault(s => s.skillFamily && s.skillFamily.name == skillFamilyName);

        public GenericSkill GetSkillAtIndex(int index)
        {
            GenericSkill[] skills = allSkills;
            return index >= 0 && index < skills.Length ? skills[index] : null;
        }

        public void ApplyAmmoPack() => On.RoR2.SkillLocator.ApplyAmmoPack_Chain((s) => s.ApplyAmmoPackBody())(this);
        private void ApplyAmmoPackBody()
        {
            foreach (GenericSkill skill in allSkills) skill.ApplyAmmoPack();
        }

        [System.Serializable]
        public partial struct PassiveSkill
        {
            public bool enabled;
            public string skillNameToken;
            public string skillDescriptionToken;
            public Sprite icon;
        }
    }

    public enum SkillSlot : int { None = -1, Primary = 0, Secondary = 1, Utility = 2, Special = 3 }
}
