// Stand-in for Risk of Rain 2's monster AI: a BaseAI on an AI master drives its body's InputBankTest each
// fixed step (server). It targets the nearest living body of another team, picks the first of the master's
// AISkillDrivers (in component order) that EvaluateSingleSkillDriver accepts (skill ready/required skill,
// user and target health fractions, distance, line of sight, aim target, on ground; the choice is kept for
// the driver's update time), then moves toward or away from the target (no node graph: straight), aims at
// it, sprints and presses the driver's skill button as its press type says.
using System.Linq;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;
using StandIn;

namespace RoR2.CharacterAI
{
    public partial class AISkillDriver : global::UnityEngine.MonoBehaviour
    {
        public bool activationRequiresAimConfirmation;
        public bool activationRequiresTargetLoS;
        public AISkillDriver.AimType aimType = AimType.AtCurrentEnemy;
        public AISkillDriver.ButtonPressType buttonPressType;
        public string customName;
        public float driverUpdateTimerOverride = -1f;
        public bool ignoreNodeGraph;
        public float maxDistance = float.PositiveInfinity;
        public float maxTargetHealthFraction = float.PositiveInfinity;
        public float maxUserHealthFraction = float.PositiveInfinity;
        public float minDistance;
        public float minTargetHealthFraction = float.NegativeInfinity;
        public float minUserHealthFraction = float.NegativeInfinity;
        public float moveInputScale = 1f;
        public AISkillDriver.MovementType movementType = MovementType.ChaseMoveTarget;
        public AISkillDriver.TargetType moveTargetType;
        public AISkillDriver nextHighPriorityOverride;
        public bool noRepeat;
        public SkillDef requiredSkill;
        public bool requireEquipmentReady;
        public bool requireSkillReady;
        public bool resetCurrentEnemyOnNextDriverSelection;
        public bool selectionRequiresAimTarget;
        public bool selectionRequiresOnGround;
        public bool selectionRequiresTargetLoS;
        public bool shouldFireEquipment;
        public bool shouldSprint;
        public SkillSlot skillSlot;
        public enum AimType : int { AtCurrentEnemy = 2 }
        public enum ButtonPressType : int { Abstain = 1, Hold = 0, TapContinuous = 2 }
        public enum MovementType : int { Stop = 0, ChaseMoveTarget = 1, FleeMoveTarget = 3 }
        public enum TargetType : int { CurrentEnemy = 0 }
    }

    public partial class BaseAI : global::UnityEngine.MonoBehaviour
    {
        private const float DefaultDriverUpdateInterval = 0.2f;

        private CharacterMaster m_master;
        private CharacterBody m_target;
        private SkillDriverEvaluation? m_evaluation;
        private AISkillDriver m_lastDriver;
        private AISkillDriver m_nextOverride;
        private float m_driverTimer;
        private bool m_tapState;

        public CharacterBody body { get; private set; }

        public BaseAI.SkillDriverEvaluation? EvaluateSingleSkillDriver(global::RoR2.CharacterAI.AISkillDriver aiSkillDriver, global::RoR2.CharacterAI.BaseAI.SkillDriverEvaluationContext evaluationContext) => On.RoR2.CharacterAI.BaseAI.EvaluateSingleSkillDriver_AISkillDriver_SkillDriverEvaluationContext_Chain((s, aiSkillDriver, evaluationContext) => s.EvaluateSingleSkillDriverBody(aiSkillDriver, evaluationContext))(this, aiSkillDriver, evaluationContext);
        private BaseAI.SkillDriverEvaluation? EvaluateSingleSkillDriverBody(global::RoR2.CharacterAI.AISkillDriver aiSkillDriver, global::RoR2.CharacterAI.BaseAI.SkillDriverEvaluationContext evaluationContext)
        {
            AISkillDriver driver = aiSkillDriver;
            CharacterBody user = evaluationContext.body;
            if (user == null || user.healthComponent == null) return null;

            if (driver.skillSlot != SkillSlot.None)
            {
                GenericSkill skill = SkillInSlot(user, driver.skillSlot);
                if (skill == null) return null;
                if (driver.requiredSkill != null && skill.skillDef != driver.requiredSkill) return null;
                if (driver.requireSkillReady && (skill.skillDef == null || !skill.skillDef.IsReady(skill))) return null;
            }
            if (driver.requireEquipmentReady) return null; // the stand-in's AI bodies carry no equipment
            if (driver.selectionRequiresOnGround && (user.characterMotor == null || !user.characterMotor.isGrounded)) return null;
            float userFraction = user.healthComponent.combinedHealthFraction;
            if (userFraction < driver.minUserHealthFraction || userFraction > driver.maxUserHealthFraction) return null;

            CharacterBody target = evaluationContext.target;
            if (target == null || target.healthComponent == null || !target.healthComponent.alive) return null;
            float targetFraction = target.healthComponent.combinedHealthFraction;
            if (targetFraction < driver.minTargetHealthFraction || targetFraction > driver.maxTargetHealthFraction) return null;
            float distance = Vector3.Distance(user.transform.position, target.transform.position);
            if (distance < driver.minDistance || distance > driver.maxDistance) return null;
            bool lineOfSight = HasLineOfSight(user, target);
            if (driver.selectionRequiresTargetLoS && !lineOfSight) return null;
            // the aim target: the enemy, when aimed at and in sight
            CharacterBody aimTarget = driver.aimType == AISkillDriver.AimType.AtCurrentEnemy && lineOfSight ? target : null;
            if (driver.selectionRequiresAimTarget && aimTarget == null) return null;

            return new SkillDriverEvaluation { dominantSkillDriver = driver, target = target, aimTarget = aimTarget, separation = distance, hasLineOfSight = lineOfSight };
        }

        public partial struct SkillDriverEvaluation
        {
            public AISkillDriver dominantSkillDriver;
            public CharacterBody target;
            public CharacterBody aimTarget;
            public float separation;
            public bool hasLineOfSight;
        }

        public partial struct SkillDriverEvaluationContext
        {
            public CharacterBody body;
            public CharacterBody target;
        }

        private void Awake() { m_master = GetComponent<CharacterMaster>(); }

        private void FixedUpdate()
        {
            if (!NetworkServer.active || m_master == null) return;
            body = m_master.GetBody();
            if (body == null || body.healthComponent == null || !body.healthComponent.alive) return;
            InputBankTest inputBank = body.GetComponent<InputBankTest>();
            if (inputBank == null) return;

            m_target = FindNearestEnemy(body);
            m_driverTimer -= Time.fixedDeltaTime;
            bool targetLost = m_evaluation.HasValue && (m_evaluation.Value.target == null || !m_evaluation.Value.target.healthComponent.alive);
            if (m_driverTimer <= 0f || targetLost || (m_evaluation.HasValue && m_evaluation.Value.dominantSkillDriver == null)) SelectDriver();
            DriveInputs(inputBank);
        }

        private void SelectDriver()
        {
            var context = new SkillDriverEvaluationContext { body = body, target = m_target };
            SkillDriverEvaluation? chosen = null;
            if (m_nextOverride != null) chosen = EvaluateSingleSkillDriver(m_nextOverride, context);
            m_nextOverride = null;
            if (!chosen.HasValue)
            {
                foreach (AISkillDriver driver in GetComponents<AISkillDriver>())
                {
                    if (!driver.enabled || (driver.noRepeat && driver == m_lastDriver)) continue;
                    chosen = EvaluateSingleSkillDriver(driver, context);
                    if (chosen.HasValue) break;
                }
            }
            m_evaluation = chosen;
            AISkillDriver selected = chosen?.dominantSkillDriver;
            m_lastDriver = selected;
            m_nextOverride = selected != null ? selected.nextHighPriorityOverride : null;
            m_driverTimer = selected != null && selected.driverUpdateTimerOverride >= 0f ? selected.driverUpdateTimerOverride : DefaultDriverUpdateInterval;
        }

        private void DriveInputs(InputBankTest inputBank)
        {
            Vector3 move = Vector3.zero;
            bool sprint = false, press = false;
            int slot = -1;
            if (m_evaluation.HasValue && m_evaluation.Value.dominantSkillDriver != null && m_evaluation.Value.target != null)
            {
                SkillDriverEvaluation evaluation = m_evaluation.Value;
                AISkillDriver driver = evaluation.dominantSkillDriver;
                CharacterBody target = evaluation.target;

                Vector3 toTarget = target.transform.position - body.transform.position;
                toTarget.y = 0f;
                bool apart = toTarget.magnitude > body.radius + target.radius;
                if (driver.movementType == AISkillDriver.MovementType.ChaseMoveTarget && apart) move = toTarget.normalized * driver.moveInputScale;
                else if (driver.movementType == AISkillDriver.MovementType.FleeMoveTarget) move = -toTarget.normalized * driver.moveInputScale;

                Vector3 aimOrigin = body.aimOriginTransform != null ? body.aimOriginTransform.position : body.corePosition;
                Vector3 aim = driver.aimType == AISkillDriver.AimType.AtCurrentEnemy ? target.corePosition - aimOrigin : move;
                if (aim != Vector3.zero) inputBank.aimDirection = aim.normalized;

                // The driver's shouldFireEquipment is not read here, unlike RoR2's AI, which
                // presses the equipment button for such drivers.
                sprint = driver.shouldSprint;
                // the aim is set straight at the target, so aim confirmation always holds
                bool canActivate = !driver.activationRequiresTargetLoS || HasLineOfSight(body, target);
                slot = (int)driver.skillSlot;
                switch (driver.buttonPressType)
                {
                    case AISkillDriver.ButtonPressType.Hold: press = canActivate; break;
                    case AISkillDriver.ButtonPressType.TapContinuous: m_tapState = canActivate && !m_tapState; press = m_tapState; break;
                }
            }
            inputBank.moveVector = move;
            inputBank.sprint.PushState(sprint);
            // The jump button is never pressed here, where RoR2's AI presses it when the path it
            // follows needs a jump.
            inputBank.jump.PushState(false);
            inputBank.skill1.PushState(press && slot == 0);
            inputBank.skill2.PushState(press && slot == 1);
            inputBank.skill3.PushState(press && slot == 2);
            inputBank.skill4.PushState(press && slot == 3);
        }

        private static GenericSkill SkillInSlot(CharacterBody user, SkillSlot slot)
        {
            SkillLocator locator = user.skillLocator;
            if (locator == null) return null;
            switch ((int)slot)
            {
                case 0: return locator.primary;
                case 1: return locator.secondary;
                case 2: return locator.utility;
                case 3: return locator.special;
                default: return null;
            }
        }

        private static CharacterBody FindNearestEnemy(CharacterBody self)
        {
            TeamComponent ownTeam = self.GetComponent<TeamComponent>();
            TeamIndex team = ownTeam != null ? ownTeam.teamIndex : TeamIndex.None;
            return Engine.AllComponents().OfType<CharacterBody>()
                .Where(b => b != self && b.gameObject.activeInHierarchy && b.healthComponent != null && b.healthComponent.alive)
                .Where(b => { TeamComponent t = b.GetComponent<TeamComponent>(); return t != null && t.teamIndex != team; })
                .OrderBy(b => (b.transform.position - self.transform.position).sqrMagnitude)
                .FirstOrDefault();
        }

        // No world collider between the two bodies' cores
        private static bool HasLineOfSight(CharacterBody from, CharacterBody to) =>
            Physics.SegmentIsClear(from.corePosition, to.corePosition, LayerIndex.world.mask);
    }
}
