/*
 * Builds custom projectiles from an existing projectile prefab and tracks them by name.
 * InitProjectileImpactData sets the prefab up either as a single-target hit or as an area blast.
 * CreateNewProjectile then attaches a cloned ghost and impact effect, registers the projectile and
 * its effect with R2API's ContentAddition, and queues the name. If ContentAddition does not accept
 * the effect, RegisterImpactEffect appends it straight into EffectCatalog's private tables by
 * reflection. RegisterProjectiles later moves every queued entry into the registered list. Names
 * are unique across both lists: a name that is already known makes CreateNewProjectile return
 * without doing anything.
 */
using R2API;
using System.Reflection;
using System.Collections.Generic;
using RoR2;
using RoR2.Projectile;
using UnityEngine;

using static NS_ZenbeVex.MainPlugin;
using System;
using static RoR2.BlastAttack;

namespace NS_ZenbeVex
{
    public class ProjectileRegistrationManager : MonoBehaviour
    {
        public List<ProjectileRegistration> UnregisteredProjectiles = new List<ProjectileRegistration>();
        public List<ProjectileRegistration> RegisteredProjectiles = new List<ProjectileRegistration>();
        public struct ProjectileRegistration
        {
            public string ProjectileName;
            public EffectDef ProjectileImpactEffectDef;
        }

        /// <summary>
        /// Both lists are searched, so a projectile that is still waiting for RegisterProjectiles
        /// also counts as created.
        /// </summary>
        public bool IsProjectileAlreadyCreated(string projectileName)
        {
            bool result = false;
            foreach (ProjectileRegistration UP in UnregisteredProjectiles)
            {
                if (UP.ProjectileName == projectileName)
                {
                    result = true;
                    break;
                }
            }
            foreach (ProjectileRegistration RP in RegisteredProjectiles)
            {
                if (RP.ProjectileName == projectileName)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// The ref parameter is never reassigned, so the caller's prefab is modified in place. When
        /// an AntiGravityForce is present, its coefficient is set to 1.
        /// </summary>
        public void InitProjectileImpactData(ref GameObject newProjectileGO, bool singleTarget, float colliderRadius, float explosionRadius, bool destroyOnEnemy = false, bool destroyOnWorld = false)
        {
            AntiGravityForce antiGrav = newProjectileGO.GetComponent<AntiGravityForce>();
            if (antiGrav != null)
            {
                antiGrav.antiGravityCoefficient = 1f;
            }
            ProjectileImpactExplosion newProjectileImpact = newProjectileGO.GetComponent<ProjectileImpactExplosion>();
            if (singleTarget)
            {
                ProjectileSingleTargetImpact newProjectileSingleTargetImpact = newProjectileGO.AddComponent<ProjectileSingleTargetImpact>();
                newProjectileSingleTargetImpact.destroyWhenNotAlive = true;
                newProjectileSingleTargetImpact.destroyOnWorld = true;
                newProjectileSingleTargetImpact.hitSoundString = "";
                newProjectileSingleTargetImpact.enemyHitSoundString = "";
                // DestroyImmediate removes the explosion component at once rather than at the end
                // of the frame. This means CreateNewProjectile's check for
                // ProjectileImpactExplosion fails and the impact effect goes to the single-target
                // component instead.
                DestroyImmediate(newProjectileImpact);
            }
            else
            {
                // Area mode: one full-damage blast at explosionRadius, with no falloff and no
                // child projectiles. destroyOnEnemy and destroyOnWorld decide whether the
                // projectile survives a hit.
                newProjectileImpact.blastRadius = explosionRadius;
                newProjectileImpact.blastDamageCoefficient = 1f;
                newProjectileImpact.childrenDamageCoefficient = 1f;
                newProjectileImpact.fireChildren = false;
                newProjectileImpact.childrenProjectilePrefab = null;
                newProjectileImpact.maxAngleOffset = Vector3.zero;
                newProjectileImpact.minAngleOffset = Vector3.zero;
                newProjectileImpact.destroyOnEnemy = destroyOnEnemy;
                newProjectileImpact.destroyOnWorld = destroyOnWorld;
                newProjectileImpact.falloffModel = FalloffModel.None;
            }
            // The prefab must have a SphereCollider; its radius becomes the collision size,
            // separate from the blast radius.
            newProjectileGO.GetComponent<SphereCollider>().radius = colliderRadius;
        }

        public void CreateNewProjectile(string projectileName, DamageType damageType, GameObject newProjectileGO, GameObject ghostProjectile, GameObject projectileImpact)
        {
            if (IsProjectileAlreadyCreated(projectileName))
            {
                MainPlugin.DebugLog("Projectile Already Created, Returning...");
                return;
            }

            // The prefab must carry ProjectileProximityBeamController, ProjectileController,
            // ProjectileDamage and AkEvent, because each one is used directly without a null
            // check.
            newProjectileGO.GetComponent<ProjectileProximityBeamController>().enabled = false;
            ProjectileController originalProjectileController = newProjectileGO.GetComponent<ProjectileController>();
            ProjectileDamage originalProjectileDamage = newProjectileGO.GetComponent<ProjectileDamage>();
            AkEvent originalAkEvent = newProjectileGO.GetComponent<AkEvent>();

            GameObject ghostClone = ghostProjectile.InstantiateClone(projectileName + "_GhostClone", false);
            ghostClone.AddComponent<VFXAttributes>();
            ghostClone.AddComponent<ProjectileGhostController>();
            // Clearing the address makes the ghostPrefab reference the one that takes effect. The
            // clone gets the components a ghost and its visual effect need.
            originalProjectileController.ghostPrefab = ghostClone;
            originalProjectileController.ghostPrefabAddress = null;
            originalProjectileDamage.damageType = damageType;
            // Removing the AkEvent triggers stops the source prefab's own sounds from firing.
            originalAkEvent.triggerList.Clear();
            originalProjectileController.procCoefficient = 1f;
            // With no impact prefab, the impact effect is left as null on whichever impact
            // component exists.
            GameObject clonedImpactGO = (projectileImpact != null) ? projectileImpact.InstantiateClone(projectileName + "_ImpactClone", false) : null;
            if (clonedImpactGO != null)
            {
                clonedImpactGO.AddComponent<EffectComponent>();
            }
            if(clonedImpactGO != null)
            {
                clonedImpactGO.AddComponent<VFXAttributes>();
            }
            // The blast component takes priority over the single-target one.
            // InitProjectileImpactData leaves only one of the two in single-target mode.
            if (newProjectileGO.GetComponent<ProjectileImpactExplosion>() != null)
            {
                DebugLog("ProjectileImpactExplosion Impact Effect Set!");
                newProjectileGO.GetComponent<ProjectileImpactExplosion>().impactEffect = clonedImpactGO;
            }
            else if (newProjectileGO.GetComponent<ProjectileSingleTargetImpact>() != null)
            {
                DebugLog("ProjectileSingleTargetImpact Impact Effect Set!");
                newProjectileGO.GetComponent<ProjectileSingleTargetImpact>().impactEffect = clonedImpactGO;
            }

            EffectDef clonedImpactEffectDef = new EffectDef(clonedImpactGO);
            ProjectileRegistration newPReg;
            newPReg.ProjectileName = projectileName;
            newPReg.ProjectileImpactEffectDef = clonedImpactEffectDef;
            
            ContentAddition.AddProjectile(newProjectileGO);
            // If ContentAddition rejects the effect, for example because registration has already
            // closed, the fallback writes it straight into the effect catalog.
            if (!ContentAddition.AddEffect(clonedImpactGO))
            {
                RegisterImpactEffect(clonedImpactEffectDef);
            }

            // The name is recorded so a later call with the same name is skipped. The entry stays
            // pending until RegisterProjectiles runs.
            UnregisteredProjectiles.Add(newPReg);

            DebugLog("CreateNewProjectile; " + projectileName + " has been created!");
        }

        private static void RegisterImpactEffect(EffectDef effectDef)
        {
            // The effect needs both an EffectComponent on the prefab and a non-empty name, because
            // both are written or used as keys below.
            if (effectDef == null || effectDef.prefabEffectComponent == null || string.IsNullOrEmpty(effectDef.prefabName))
            {
                return;
            }

            // These are non-public static fields of EffectCatalog. If either one is not found, the
            // effect is logged and skipped instead of throwing.
            FieldInfo entriesField = typeof(EffectCatalog).GetField("entries", BindingFlags.NonPublic | BindingFlags.Static);
            FieldInfo nameLookupField = typeof(EffectCatalog).GetField("nameToEffectIndex", BindingFlags.NonPublic | BindingFlags.Static);
            if (entriesField == null || nameLookupField == null)
            {
                DebugLog($"AppendImpactEffect; EffectCatalog fields missing, {effectDef.prefabName} was not registered.");
                return;
            }

            EffectDef[] entries = (EffectDef[])entriesField.GetValue(null);
            Dictionary<string, EffectIndex> nameLookup = (Dictionary<string, EffectIndex>)nameLookupField.GetValue(null);
            if (entries == null || nameLookup == null)
            {
                return;
            }

            // A name that is already in the lookup means the effect is already in the catalog, so
            // nothing is appended twice.
            if (nameLookup.ContainsKey(effectDef.prefabName))
            {
                return;
            }

            // The effect takes the next free slot. With 120 entries it gets index 120 and the
            // array grows to 121.
            int newIndex = entries.Length;
            Array.Resize(ref entries, newIndex + 1);
            entries[newIndex] = effectDef;
            // Array.Resize creates a new array, so the field must be set again or the catalog
            // would keep the old array.
            entriesField.SetValue(null, entries);
            // The index is stored in three places that must agree: the definition's non-public
            // setter, the prefab's EffectComponent and the name lookup.
            typeof(EffectDef).GetProperty("index", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetSetMethod(true).Invoke(effectDef, new object[] { (EffectIndex)newIndex });
            effectDef.prefabEffectComponent.effectIndex = (EffectIndex)newIndex;
            nameLookup.Add(effectDef.prefabName, (EffectIndex)newIndex);
            DebugLog($"AppendImpactEffect; {effectDef.prefabName} index {newIndex}");
        }

        /// <summary>
        /// Moves the names created since the last call into the registered list and logs each one;
        /// with nothing queued it does nothing.
        /// </summary>
        public void RegisterProjectiles()
        {
            if (UnregisteredProjectiles.Count > 0)
            {
                foreach (ProjectileRegistration unregisteredProjectile in UnregisteredProjectiles)
                {
                    DebugLog("Registered Projectile: " + unregisteredProjectile.ProjectileName);
                }
                RegisteredProjectiles.AddRange(UnregisteredProjectiles);
                UnregisteredProjectiles.Clear();
            }
        }
    }
}
