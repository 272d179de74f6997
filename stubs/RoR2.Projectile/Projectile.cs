// Stand-in for Risk of Rain 2's projectiles. A projectile object flies by its Rigidbody (the firer
// instantiates the prefab, sets ProjectileController.owner, ProjectileDamage and the rigidbody's velocity,
// and NetworkServer.Spawns it); its ProjectileController shows a ghost instantiated from ghostPrefab that
// follows it, tests the path it flew each fixed step (its SphereCollider's radius) against world colliders,
// the floor and the hurtboxes of other teams (never the owner's), and tells its impact behaviours:
// ProjectileSingleTargetImpact damages the hurtbox's HealthComponent, ProjectileImpactExplosion detonates a
// BlastAttack (on enemy or world as its flags say); both spawn their impact effect and destroy the projectile.
// A projectile that hits nothing ends after Lifetime seconds (an explosion detonates then).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;

namespace RoR2.Projectile
{
    internal struct ProjectileImpactInfo
    {
        public Collider collider;   // null for the floor
        public HurtBox hurtBox;     // null for the world
        public Vector3 estimatedPointOfImpact;
        public Vector3 estimatedImpactNormal;
    }

    internal interface IProjectileImpactBehavior
    {
        void OnProjectileImpact(ProjectileImpactInfo impactInfo);
        void OnLifetimeExpired();
    }

    public partial class ProjectileController : global::UnityEngine.Networking.NetworkBehaviour
    {
        /// <summary>
        /// Every projectile here ends after this fixed 5 s. In the game, each projectile's lifetime
        /// is set by its own components, such as ProjectileSimple.
        /// </summary>
        internal const float Lifetime = 5f;

        public GameObject ghostPrefab;
        public AssetReferenceGameObject ghostPrefabAddress;
        public GameObject owner;
        public float procCoefficient = 1f;

        private GameObject m_ghost;
        private Vector3 m_lastPosition;
        private float m_age;
        private readonly HashSet<Collider> m_impacted = new HashSet<Collider>();
        private bool m_floorImpacted;

        /// <summary>
        /// Here the team is read from the owner's TeamComponent on each call, so a projectile
        /// without an owner gets TeamIndex.None. In the game, the team is kept in the projectile's
        /// own TeamFilter.
        /// </summary>
        internal TeamIndex teamIndex
        {
            get
            {
                TeamComponent team = owner != null ? owner.GetComponent<TeamComponent>() : null;
                return team != null ? team.teamIndex : TeamIndex.None;
            }
        }

        private void Start()
        {
            m_lastPosition = transform.position;
            if (ghostPrefab == null) return;
            m_ghost = Instantiate(ghostPrefab, transform.position, transform.rotation);
            ProjectileGhostController ghost = m_ghost.GetComponent<ProjectileGhostController>() ?? m_ghost.AddComponent<ProjectileGhostController>();
            ghost.authorityTransform = transform;
        }

        private void FixedUpdate()
        {
            Vector3 from = m_lastPosition, to = transform.position;
            m_lastPosition = to;
            ProjectileImpactInfo? impact = FindImpact(from, to);
            if (impact.HasValue)
                foreach (IProjectileImpactBehavior behavior in GetComponents<IProjectileImpactBehavior>()) behavior.OnProjectileImpact(impact.Value);

            m_age += Time.fixedDeltaTime;
            if (m_age >= Lifetime && this != null && gameObject != null)
            {
                foreach (IProjectileImpactBehavior behavior in GetComponents<IProjectileImpactBehavior>()) behavior.OnLifetimeExpired();
                Destroy(gameObject);
            }
        }

        // The first thing along the path flown, not yet hit
        private ProjectileImpactInfo? FindImpact(Vector3 from, Vector3 to)
        {
            SphereCollider sphere = GetComponent<SphereCollider>();
            float radius = 0f;
            if (sphere != null) sphere.GetWorldShape(out _, out _, out radius);

            ProjectileImpactInfo? best = null;
            float bestDistance = float.PositiveInfinity;
            // Here hits are found by sweeping the path flown each fixed step. In the game, impacts
            // come from the projectile's collision and trigger callbacks.
            foreach (Collider c in Physics.Overlap(from, to, radius, LayerIndex.world.mask | LayerIndex.entityPrecise.mask, true))
            {
                if (m_impacted.Contains(c) || c.transform.IsChildOf(transform) || (owner != null && c.transform.IsChildOf(owner.transform))) continue;
                HurtBox hurtBox = c.GetComponent<HurtBox>();
                if (hurtBox != null && (hurtBox.healthComponent == null || hurtBox.healthComponent.gameObject == owner ||
                    !FriendlyFireManager.ShouldHitProceed(hurtBox.healthComponent, owner, teamIndex))) continue;
                if (hurtBox == null && c.gameObject.layer != LayerIndex.world.intVal) continue;
                Vector3 point = c.ClosestPoint(from);
                float distance = (point - from).magnitude;
                if (distance >= bestDistance) continue;
                bestDistance = distance;
                best = new ProjectileImpactInfo { collider = c, hurtBox = hurtBox, estimatedPointOfImpact = point, estimatedImpactNormal = (from - point).normalized };
            }
            // Here the plane y = 0 counts as a floor for every projectile. The game has no such
            // plane, only the stage's colliders.
            if (!m_floorImpacted && Mathf.Min(from.y, to.y) - radius <= 0f)
            {
                float t = from.y - to.y > 1e-6f ? Mathf.Clamp01((from.y - radius) / (from.y - to.y)) : 0f;
                Vector3 center = Vector3.Lerp(from, to, t);
                Vector3 point = new Vector3(center.x, 0f, center.z);
                if ((point - from).magnitude < bestDistance)
                {
                    best = new ProjectileImpactInfo { estimatedPointOfImpact = point, estimatedImpactNormal = Vector3.up };
                    m_floorImpacted = true;
                }
            }
            if (best.HasValue && best.Value.collider != null) m_impacted.Add(best.Value.collider);
            return best;
        }

        private void OnDestroy()
        {
            if (m_ghost != null) Destroy(m_ghost);
        }
    }

    public partial class ProjectileDamage : global::UnityEngine.MonoBehaviour
    {
        public float damage;
        public bool crit;
        public float force;
        public DamageTypeCombo damageType;
    }

    // Detonates a BlastAttack of the projectile's damage times blastDamageCoefficient, with its impact effect
    // scaled to the radius (children projectiles: the stand-in fires none)
    public partial class ProjectileExplosion : global::UnityEngine.MonoBehaviour
    {
        public float blastDamageCoefficient;
        public float blastRadius;
        public float childrenDamageCoefficient;
        public GameObject childrenProjectilePrefab;
        public BlastAttack.FalloffModel falloffModel;
        public bool fireChildren;
        public Vector3 maxAngleOffset;
        public Vector3 minAngleOffset;

        internal virtual GameObject explosionEffect => null;

        internal void Detonate(Vector3 position)
        {
            ProjectileController controller = GetComponent<ProjectileController>();
            ProjectileDamage damage = GetComponent<ProjectileDamage>();
            new BlastAttack
            {
                attacker = controller != null ? controller.owner : null,
                position = position,
                radius = blastRadius,
                baseDamage = (damage != null ? damage.damage : 0f) * blastDamageCoefficient,
                baseForce = damage != null ? damage.force : 0f,
                crit = damage != null && damage.crit,
                damageType = damage != null ? damage.damageType : default,
                procCoefficient = controller != null ? controller.procCoefficient : 1f,
                teamIndex = controller != null ? controller.teamIndex : TeamIndex.None,
                falloffModel = falloffModel,
            }.Fire();
            if (explosionEffect != null) EffectManager.SpawnEffect(explosionEffect, new EffectData { origin = position, scale = blastRadius }, true);
            Destroy(gameObject);
        }
    }

    public partial class ProjectileImpactExplosion : global::RoR2.Projectile.ProjectileExplosion, IProjectileImpactBehavior
    {
        public bool destroyOnEnemy;
        public bool destroyOnWorld;
        public GameObject impactEffect;
        private bool m_detonated;

        internal override GameObject explosionEffect => impactEffect;

        void IProjectileImpactBehavior.OnProjectileImpact(ProjectileImpactInfo impactInfo)
        {
            if (m_detonated || !(impactInfo.hurtBox != null ? destroyOnEnemy : destroyOnWorld)) return;
            m_detonated = true;
            Detonate(impactInfo.estimatedPointOfImpact);
        }

        void IProjectileImpactBehavior.OnLifetimeExpired()
        {
            if (m_detonated) return;
            m_detonated = true;
            Detonate(transform.position);
        }
    }

    // Follows the projectile it shows; goes when the projectile goes
    public partial class ProjectileGhostController : global::UnityEngine.MonoBehaviour
    {
        internal Transform authorityTransform;

        private void LateUpdate()
        {
            if (authorityTransform == null) { Destroy(gameObject); return; }
            transform.position = authorityTransform.position;
            transform.rotation = authorityTransform.rotation;
        }
    }

    // Its periodic lightning isn't modelled: the mod turns it off on its projectiles
    public partial class ProjectileProximityBeamController : global::UnityEngine.MonoBehaviour
    {
    }

    // Hits one hurtbox: damage to its HealthComponent (not the owner, not allies without friendly fire), then
    // the impact effect and the projectile's end; on the world it ends if destroyOnWorld
    public partial class ProjectileSingleTargetImpact : global::UnityEngine.MonoBehaviour, IProjectileImpactBehavior
    {
        public bool destroyOnWorld;
        public bool destroyWhenNotAlive;
        public string enemyHitSoundString;
        public string hitSoundString;
        public GameObject impactEffect;
        private bool m_spent;

        void IProjectileImpactBehavior.OnProjectileImpact(ProjectileImpactInfo impactInfo)
        {
            if (m_spent) return;
            ProjectileController controller = GetComponent<ProjectileController>();
            ProjectileDamage damage = GetComponent<ProjectileDamage>();
            var damageInfo = new DamageInfo
            {
                attacker = controller != null ? controller.owner : null,
                damage = damage != null ? damage.damage : 0f,
                crit = damage != null && damage.crit,
                force = transform.forward * (damage != null ? damage.force : 0f),
                damageType = damage != null ? damage.damageType : default,
                procCoefficient = controller != null ? controller.procCoefficient : 1f,
                position = impactInfo.estimatedPointOfImpact,
            };
            HealthComponent victim = impactInfo.hurtBox != null ? impactInfo.hurtBox.healthComponent : null;
            if (victim != null)
            {
                if (victim.alive)
                {
                    victim.TakeDamage(damageInfo);
                    if (GlobalEventManager.instance != null) GlobalEventManager.instance.OnHitEnemy(damageInfo, victim.gameObject);
                }
                m_spent = true;
            }
            else if (destroyOnWorld) m_spent = true;
            if (GlobalEventManager.instance != null && impactInfo.collider != null) GlobalEventManager.instance.OnHitAll(damageInfo, impactInfo.collider.gameObject);

            if (!m_spent) return;
            if (impactEffect != null) EffectManager.SimpleEffect(impactEffect, impactInfo.estimatedPointOfImpact, Util.QuaternionSafeLookRotation(-transform.forward), true);
            if (destroyWhenNotAlive) Destroy(gameObject);
        }

        void IProjectileImpactBehavior.OnLifetimeExpired() { }
    }
}
