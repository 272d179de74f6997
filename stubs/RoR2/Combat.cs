// Stand-in for Risk of Rain 2's combat: HealthComponent (health/shield/barrier following the body's stats,
// regen, TakeDamage with immunity buffs, crit and armor, knockback, Stun1s, and the death pipeline:
// DeathRewards.OnKilledServer, then CharacterDeathBehavior.OnDeath -> the death state and
// CharacterBody.OnDeathStart, which tells the master), HurtBox/HurtBoxGroup, DamageInfo/DamageType/
// DamageReport, teams' friendly fire, the buffs the mod uses (a small BuffCatalog), GlobalEventManager,
// BlastAttack, the layers, camera shakes and effects as plain records (StandIn.Scenes lists them), and Util.
// TakeDamage doesn't raise GlobalEventManager.OnHitEnemy/OnHitAll: as in the game, the attack does it after
// TakeDamage (the mod's NetworkHandler.ApplyDamageNetworked, BlastAttack, projectiles, Scenes.HurtBody).
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using EntityStates;
using StandIn;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

namespace RoR2
{
    // An explosion: every HealthComponent with a hurtbox in the sphere is hit once (the team rule of splash hits)
    public partial class BlastAttack
    {
        public enum FalloffModel : int { None = 0 }

        internal GameObject attacker;
        internal Vector3 position;
        internal float radius;
        internal float baseDamage;
        internal float baseForce;
        internal TeamIndex teamIndex;
        internal bool crit;
        internal float procCoefficient = 1f;
        internal DamageTypeCombo damageType;
        internal FalloffModel falloffModel;

        /// <summary>
        /// The falloff model is ignored and nothing is returned, while the game's BlastAttack.Fire
        /// scales damage by its falloff and returns a result of the hits.
        /// </summary>
        internal void Fire()
        {
            var victims = new List<HealthComponent>();
            foreach (Collider c in Physics.OverlapSphere(position, radius, LayerIndex.entityPrecise.mask))
            {
                HurtBox hurtBox = c.GetComponent<HurtBox>();
                if (hurtBox == null || hurtBox.healthComponent == null || victims.Contains(hurtBox.healthComponent)) continue;
                if (!hurtBox.healthComponent.alive || !FriendlyFireManager.ShouldHitProceed(hurtBox.healthComponent, attacker, teamIndex)) continue;
                victims.Add(hurtBox.healthComponent);

                Vector3 hitPosition = c.ClosestPoint(position);
                var damageInfo = new DamageInfo
                {
                    attacker = attacker,
                    damage = baseDamage,
                    crit = crit,
                    procCoefficient = procCoefficient,
                    damageType = damageType,
                    position = hitPosition,
                    force = (hurtBox.transform.position - position).normalized * baseForce,
                };
                hurtBox.healthComponent.TakeDamage(damageInfo);
                if (GlobalEventManager.instance != null)
                {
                    GlobalEventManager.instance.OnHitEnemy(damageInfo, hurtBox.healthComponent.gameObject);
                    GlobalEventManager.instance.OnHitAll(damageInfo, hurtBox.healthComponent.gameObject);
                }
            }
        }
    }

    public partial class BuffDef : global::UnityEngine.ScriptableObject
    {
        internal float armorBonus;
        public BuffIndex buffIndex { get; internal set; } = BuffIndex.None;
    }

    public enum BuffIndex : int { None = -1 }

    // The game's built-in buffs (content loaded once: Engine.Reset doesn't change it)
    internal static class BuffCatalog
    {
        private static readonly List<BuffDef> s_buffDefs = new List<BuffDef>();

        static BuffCatalog()
        {
            RuntimeHelpers.RunClassConstructor(typeof(RoR2Content.Buffs).TypeHandle);
        }

        internal static BuffDef Register(string name, float armorBonus = 0f)
        {
            BuffDef def = ScriptableObject.CreateInstance<BuffDef>();
            def.name = name;
            def.armorBonus = armorBonus;
            def.buffIndex = (BuffIndex)s_buffDefs.Count;
            s_buffDefs.Add(def);
            return def;
        }

        // The armor a body's buffs add, for CharacterBody.RecalculateStats
        internal static float GetArmorFromBuffs(CharacterBody body) =>
            s_buffDefs.Where(def => def.armorBonus != 0f && body.HasBuff(def.buffIndex)).Sum(def => def.armorBonus);
    }

    public partial class CharacterDeathBehavior : global::UnityEngine.MonoBehaviour
    {
        public void OnDeath() => On.RoR2.CharacterDeathBehavior.OnDeath_Chain((s) => s.OnDeathBody())(this);
        private void OnDeathBody()
        {
            System.Type stateType = deathState.stateType;
            if (deathStateMachine != null && stateType != null) deathStateMachine.SetNextState((EntityState)System.Activator.CreateInstance(stateType));
            CharacterBody body = GetComponent<CharacterBody>();
            if (body != null) body.OnDeathStart();
        }
        public SerializableEntityStateType deathState;
        public EntityStateMachine deathStateMachine;
    }

    public enum DamageColorIndex : byte {  }

    public partial class DamageInfo
    {
        public DamageInfo() { }
        public GameObject attacker;
        public bool crit;
        public float damage;
        public DamageColorIndex damageColorIndex;
        public DamageTypeCombo damageType;
        public Vector3 force;
        public Vector3 position;
        public float procCoefficient = 1f;
    }

    public partial class DamageReport
    {
        internal DamageReport(DamageInfo damageInfo, HealthComponent victim)
        {
            this.victim = victim;
            attackerBody = damageInfo.attacker != null ? damageInfo.attacker.GetComponent<CharacterBody>() : null;
            TeamComponent attackerTeam = damageInfo.attacker != null ? damageInfo.attacker.GetComponent<TeamComponent>() : null;
            attackerTeamIndex = attackerTeam != null ? attackerTeam.teamIndex : TeamIndex.None;
        }
        public CharacterBody attackerBody;
        public HealthComponent victim;
        internal TeamIndex attackerTeamIndex;
    }

    [System.Flags] public enum DamageType : uint { Generic = 0, Stun1s = 32, SuperFrostBite = 268435456 }

    public partial struct DamageTypeCombo
    {
        public DamageType damageType;
        public static explicit operator ulong(DamageTypeCombo dtc) => (ulong)dtc.damageType;
        public static implicit operator DamageTypeCombo(DamageType dt) => new DamageTypeCombo { damageType = dt };
    }

    // Gives the killer's team the experience of the kill (money isn't kept by the stand-in)
    public partial class DeathRewards : global::UnityEngine.MonoBehaviour
    {
        public uint expReward;

        public void OnKilledServer(global::RoR2.DamageReport damageReport) => On.RoR2.DeathRewards.OnKilledServer_Chain((s, damageReport) => s.OnKilledServerBody(damageReport))(this, damageReport);
        private void OnKilledServerBody(global::RoR2.DamageReport damageReport)
        {
            if (damageReport.attackerTeamIndex != TeamIndex.None && expReward > 0 && TeamManager.instance != null)
                TeamManager.instance.GiveTeamExperience(damageReport.attackerTeamIndex, expReward);
        }
    }

    public partial class EffectData
    {
        public EffectData() { }
        public Vector3 origin;
        public Quaternion rotation = Quaternion.identity;
        public float scale = 1f;
        internal EffectData Clone() => (EffectData)MemberwiseClone();
    }

    // Spawns an effect prefab (one with an EffectComponent; others are refused with an error) at the data's
    // origin, rotation and scale, hands its EffectComponent the data, and records it for the driver. The
    // stand-in is its only peer, so the EffectCatalog index that sends an effect to clients isn't needed.
    public static partial class EffectManager
    {
        public static void SimpleEffect(GameObject effectPrefab, Vector3 position, Quaternion rotation, bool transmit) =>
            SpawnEffect(effectPrefab, new EffectData { origin = position, rotation = rotation }, transmit);

        public static void SpawnEffect(GameObject effectPrefab, EffectData effectData, bool transmit)
        {
            if (effectPrefab == null || effectPrefab.GetComponent<EffectComponent>() == null)
            {
                Debug.LogError("EffectManager.SpawnEffect: '" + (effectPrefab != null ? effectPrefab.name : "null") + "' is not an effect prefab");
                return;
            }
            GameObject effect = Object.Instantiate(effectPrefab, effectData.origin, effectData.rotation);
            effect.transform.localScale = effectPrefab.transform.localScale * effectData.scale;
            effect.GetComponent<EffectComponent>().effectData = effectData.Clone();
            Scenes.RecordEffect(effect.name, effectData.origin, effectData.rotation, effectData.scale);
        }
    }

    public partial class FriendlyFireManager : global::UnityEngine.Networking.NetworkBehaviour
    {
        static FriendlyFireManager()
        {
            Engine.OnReset += () => friendlyFireMode = FriendlyFireMode.Off;
        }

        public static FriendlyFireManager.FriendlyFireMode friendlyFireMode { get; internal set; }
        public enum FriendlyFireMode : int { Off = 0 }

        // An attack hurts other teams; its own team only with friendly fire on, and never the attacker itself
        internal static bool ShouldHitProceed(HealthComponent victim, GameObject attacker, TeamIndex attackerTeam)
        {
            TeamComponent victimTeam = victim.GetComponent<TeamComponent>();
            if (victimTeam == null || victimTeam.teamIndex != attackerTeam || attackerTeam == TeamIndex.None) return true;
            return friendlyFireMode > FriendlyFireMode.Off && victim.gameObject != attacker;
        }
    }

    // The game's event hub for hits (its on-hit item procs: the stand-in has no such items)
    public partial class GlobalEventManager : global::UnityEngine.MonoBehaviour
    {
        public static GlobalEventManager instance;

        static GlobalEventManager()
        {
            Engine.OnReset += () => instance = null;
        }

        private void OnEnable() { instance = this; }
        private void OnDisable() { if (instance == this) instance = null; }

        public void OnHitEnemy(global::RoR2.DamageInfo damageInfo, global::UnityEngine.GameObject victim) => On.RoR2.GlobalEventManager.OnHitEnemy_Chain((s, damageInfo, victim) => s.OnHitEnemyBody(damageInfo, victim))(this, damageInfo, victim);
        private void OnHitEnemyBody(global::RoR2.DamageInfo damageInfo, global::UnityEngine.GameObject victim) { }
        public void OnHitAll(DamageInfo damageInfo, GameObject hitObject) { }
    }

    public partial class HealthComponent : global::UnityEngine.Networking.NetworkBehaviour
    {
        private const float ShieldRechargeFractionPerSecond = 0.5f;
        private const float BarrierDecaySeconds = 30f;

        public void TakeDamageForce(global::UnityEngine.Vector3 force, bool alwaysApply, bool disableAirControlUntilCollision) => On.RoR2.HealthComponent.TakeDamageForce_Vector3_bool_bool_Chain((s, force, alwaysApply, disableAirControlUntilCollision) => s.TakeDamageForceBody(force, alwaysApply, disableAirControlUntilCollision))(this, force, alwaysApply, disableAirControlUntilCollision);
        // Knockback: a velocity change of force / mass for the motor (grounded, a downward push is dropped
        // unless alwaysApply), else an impulse on the rigidbody
        private void TakeDamageForceBody(global::UnityEngine.Vector3 force, bool alwaysApply, bool disableAirControlUntilCollision)
        {
            CharacterMotor motor = body != null ? body.characterMotor : null;
            if (motor != null)
            {
                Vector3 deltaV = force / Mathf.Max(motor.mass, 1f);
                if (motor.isGrounded && !alwaysApply && deltaV.y < 0f) deltaV.y = 0f;
                motor.velocity += deltaV;
                if (deltaV.y > 0f && motor.Motor != null) motor.Motor.ForceUnground(0.1f);
                if (disableAirControlUntilCollision) motor.disableAirControlUntilCollision = true;
                return;
            }
            Rigidbody rigidbody = GetComponent<Rigidbody>();
            if (rigidbody != null) rigidbody.AddImpulse(force);
        }

        public void TakeDamageForce(global::RoR2.DamageInfo damageInfo, bool alwaysApply, bool disableAirControlUntilCollision) => On.RoR2.HealthComponent.TakeDamageForce_DamageInfo_bool_bool_Chain((s, damageInfo, alwaysApply, disableAirControlUntilCollision) => s.TakeDamageForceBody(damageInfo, alwaysApply, disableAirControlUntilCollision))(this, damageInfo, alwaysApply, disableAirControlUntilCollision);
        private void TakeDamageForceBody(global::RoR2.DamageInfo damageInfo, bool alwaysApply, bool disableAirControlUntilCollision) =>
            TakeDamageForce(damageInfo.force, alwaysApply, disableAirControlUntilCollision);

        public void TakeDamage(global::RoR2.DamageInfo damageInfo) => On.RoR2.HealthComponent.TakeDamage_Chain((s, damageInfo) => s.TakeDamageBody(damageInfo))(this, damageInfo);
        /// <summary>
        /// Unlike the game's TakeDamage, no item effects, block chance or one-shot protection act
        /// here.
        /// </summary>
        private void TakeDamageBody(global::RoR2.DamageInfo damageInfo)
        {
            if (damageInfo == null || !alive) return;
            FollowFullHealth();
            if (body != null && (body.HasBuff(RoR2Content.Buffs.Immune) || body.HasBuff(RoR2Content.Buffs.HiddenInvincibility))) return;

            float damage = damageInfo.damage * (damageInfo.crit ? 2f : 1f);
            float armor = body != null ? body.armor : 0f;
            damage = Mathf.Max(0f, damage * (armor >= 0f ? 100f / (100f + armor) : 2f - 100f / (100f - armor)));

            // barrier, then shield, then health take it
            float rest = damage;
            float taken = Mathf.Min(barrier, rest); barrier -= taken; rest -= taken;
            taken = Mathf.Min(shield, rest); shield -= taken; rest -= taken;
            health = Mathf.Max(0f, health - rest);

            var report = new DamageReport(damageInfo, this);
            if (body != null) body.OnTookDamage();
            if (report.attackerBody != null) report.attackerBody.OnDealtDamage();
            if (damageInfo.force != Vector3.zero) TakeDamageForce(damageInfo, false, false);

            if (!alive) Die(report);
            else if ((damageInfo.damageType.damageType & DamageType.Stun1s) != 0) Stun(1f);
        }

        public float barrier;
        public CharacterBody body;
        public bool dontShowHealthbar;
        public float globalDeathEventChanceCoefficient;
        public float health;
        public float magnetiCharge;
        public float shield;
        private bool m_filled;
        private float m_knownFullHealth;

        internal float fullHealth => body != null ? body.maxHealth : 0f;
        internal float fullShield => body != null ? body.maxShield : 0f;
        internal float fullCombinedHealth => fullHealth + fullShield;
        public bool alive => health > 0f;
        public float combinedHealth => health + shield + barrier;
        public float combinedHealthFraction => fullCombinedHealth > 0f ? combinedHealth / fullCombinedHealth : 0f;

        public HealthComponent.HealthBarValues GetHealthBarValues() => new HealthBarValues { maxHealthDisplayValue = Mathf.CeilToInt(fullHealth) };

        public partial struct HealthBarValues
        {
            public float maxHealthDisplayValue;
        }

        private void Awake() { body = GetComponent<CharacterBody>(); }
        private void Start() { FollowFullHealth(); }

        private void FixedUpdate()
        {
            FollowFullHealth();
            if (!alive || body == null) return;
            float dt = Time.fixedDeltaTime;
            if (health < fullHealth && body.regen > 0f) health = Mathf.Min(fullHealth, health + body.regen * dt);
            if (shield < fullShield && body.outOfDanger) shield = Mathf.Min(fullShield, shield + fullShield * ShieldRechargeFractionPerSecond * dt);
            if (barrier > 0f) barrier = Mathf.Max(0f, barrier - fullCombinedHealth / BarrierDecaySeconds * dt);
        }

        // Health follows the body's max health: full once it is first known, raised by a rise, cut by a fall
        private void FollowFullHealth()
        {
            float full = fullHealth;
            if (full <= 0f) return;
            if (!m_filled)
            {
                health = full;
                shield = fullShield;
                m_filled = true;
            }
            else if (alive)
            {
                if (full > m_knownFullHealth) health += full - m_knownFullHealth;
                health = Mathf.Min(health, full);
            }
            shield = Mathf.Min(shield, fullShield);
            m_knownFullHealth = full;
        }

        private void Die(DamageReport report)
        {
            // Unlike the game, no global character-death event is raised: the rewards and the
            // death behavior are called straight from here.
            DeathRewards rewards = GetComponent<DeathRewards>();
            if (rewards != null) rewards.OnKilledServer(report);
            CharacterDeathBehavior death = GetComponent<CharacterDeathBehavior>();
            if (death != null) death.OnDeath();
            else if (body != null) body.OnDeathStart();
        }

        // Stun1s: the body's state machine goes into StunState unless its state can't be interrupted by a stun
        private void Stun(float duration)
        {
            // The game stuns through the victim's SetStateOnHurt component, so a body without one
            // isn't stunned; this stub puts the first EntityStateMachine on the object into
            // StunState.
            EntityStateMachine machine = GetComponent<EntityStateMachine>();
            if (machine == null) return;
            if (machine.state != null && machine.state.GetMinimumInterruptPriority() > InterruptPriority.Stun) return;
            machine.SetNextState(new StunState { stunDuration = duration });
        }
    }

    public partial class HurtBox : global::UnityEngine.MonoBehaviour
    {
        public HurtBox.DamageModifier damageModifier;
        public HealthComponent healthComponent;
        public HurtBoxGroup hurtBoxGroup;
        public short indexInGroup;
        public bool isBullseye;
        public Collider collider => GetComponent<Collider>();
        public TeamIndex teamIndex
        {
            get
            {
                TeamComponent team = healthComponent != null ? healthComponent.GetComponent<TeamComponent>() : null;
                return team != null ? team.teamIndex : TeamIndex.None;
            }
        }
        public float volume => collider != null ? collider.volume : 0f;
        public enum DamageModifier : int { Normal = 0 }
    }

    public partial class HurtBoxGroup : global::UnityEngine.MonoBehaviour
    {
        public int bullseyeCount;
        public HurtBox[] hurtBoxes;
        public HurtBox mainHurtBox;
    }

    // Layer numbers of the stand-in's scene; bodies' hurtboxes are on entityPrecise, the floor and level
    // geometry on world
    public partial struct LayerIndex
    {
        public static LayerIndex defaultLayer = new LayerIndex { intVal = 0 };
        public static LayerIndex fakeActor = new LayerIndex { intVal = 6 };
        public static LayerIndex world = new LayerIndex { intVal = 11 };
        public static LayerIndex entityPrecise = new LayerIndex { intVal = 12 };
        public static LayerIndex postProcess = new LayerIndex { intVal = 20 };
        public int intVal;
        public LayerMask mask => 1 << intVal;
    }

    [System.Flags] public enum LimbFlags : int { None = 0 }

    public static partial class RoR2Content
    {
        public static partial class Buffs
        {
            public static BuffDef ArmorBoost = BuffCatalog.Register("bdArmorBoost", 200f);
            public static BuffDef HiddenInvincibility = BuffCatalog.Register("bdHiddenInvincibility");
            public static BuffDef Immune = BuffCatalog.Register("bdImmune");
        }
        // The game's items, made and catalogued with the game's content (ContentManager)
        public static partial class Items
        {
            public static ItemDef InvadingDoppelganger;
            public static ItemDef JumpBoost;
            public static ItemDef LunarBadLuck;
            public static ItemDef ShieldOnly;
        }
    }

    // A camera shake as a plain record: an object at the position that lives for the duration
    public partial class ShakeEmitter : global::UnityEngine.MonoBehaviour
    {
        public Wave wave;
        public float duration;
        public float radius;
        public bool amplitudeTimeDecay;
        private float m_age;

        public static ShakeEmitter CreateSimpleShakeEmitter(Vector3 position, Wave wave, float duration, float radius, bool amplitudeTimeDecay)
        {
            var go = new GameObject("ShakeEmitter");
            go.transform.position = position;
            ShakeEmitter emitter = go.AddComponent<ShakeEmitter>();
            emitter.wave = wave;
            emitter.duration = duration;
            emitter.radius = radius;
            emitter.amplitudeTimeDecay = amplitudeTimeDecay;
            Scenes.RecordShake(position, wave, duration, radius, amplitudeTimeDecay);
            return emitter;
        }

        private void Update()
        {
            m_age += Time.deltaTime;
            if (m_age >= duration) Destroy(gameObject);
        }

        // The object exists for its shake: removing the emitter removes it
        private void OnDestroy()
        {
            if (gameObject != null) Destroy(gameObject);
        }
    }

    public partial class TemporaryOverlayInstance
    {
    }

    public static partial class Util
    {
        public static string GenerateColoredString(string str, Color32 color) => $"<color=#{color.r:X2}{color.g:X2}{color.b:X2}>{str}</color>";
        public static Quaternion QuaternionSafeLookRotation(Vector3 forward) => forward == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(forward);
    }

    public partial struct Wave
    {
        public float amplitude;
        public float cycleOffset;
        public float frequency;
    }
}
