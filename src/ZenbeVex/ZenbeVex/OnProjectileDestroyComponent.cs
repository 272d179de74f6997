/*
 * Adds effects when a networked projectile is destroyed: an optional camera shake, an optional
 * explosion effect that can be rescaled, and an optional sound. The sound plays on the explosion
 * effect if there is one. Otherwise it goes through the projectile owner's NetworkHandler, or
 * plays locally when the projectile has no owner. The component syncs no data of its own over the
 * network.
 */
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using static NS_ZenbeVex.MainPlugin;

namespace NS_ZenbeVex
{
    public class OnProjectileDestroyComponent : NetworkBehaviour
    {
        public bool cameraShakeOnDestroy;
        public float shakeDuration;
        public float shakeRadius;
        public float shakeAmplitude;
        public float shakeFrequency;
        public float shakeCycleOffset;
        public bool shakeDecayAmplitude;
        public uint SoundIDToPlayOnDestroy;

        public GameObject ExplosionFX;
        public float explosionFxScale = 1f;


        void OnDestroy()
        {
            // A netId of 0 means the object has no network identity assigned. Nothing is shaken,
            // spawned or played for such an object.
            if (this.netId.Value == 0)
            {
                return;
            }
            if (cameraShakeOnDestroy)
            {
                if(shakeFrequency == 0)
                {
                    DebugLog("OnProjectileDestroyComponent(); Invalid Shake Frequency!!!");
                    // A frequency of zero is replaced with 180 before the shake is created.
                    shakeFrequency = 180f;
                }

                CreateCameraShake(this.transform.position, shakeDuration, shakeRadius, shakeAmplitude, shakeFrequency, shakeCycleOffset, shakeDecayAmplitude);
            }
            if (ExplosionFX != null)
            {
                // The effect prefab is cloned under a name taken from this projectile and handed
                // to SpawnFX. The clone is then destroyed, so the spawned object returned by
                // SpawnFX is the only one used afterwards.
                GameObject newEf = ExplosionFX.InstantiateClone(this.gameObject.name + "Explosion");
                GameObject newFX = SpawnFX(newEf, this.transform.position, Quaternion.identity, 10f);
                Destroy(newEf);
                if (newFX != null)
                {
                    // Scaling is applied only when the scale differs from 1. An existing
                    // ParticleEffectScaler on the effect is reused, and one is added only when
                    // none is present.
                    if (explosionFxScale != 1f)
                    {
                        ParticleEffectScaler scaler = newFX.GetComponent<ParticleEffectScaler>();
                        if (scaler == null)
                        {
                            scaler = newFX.AddComponent<ParticleEffectScaler>();
                        }
                        scaler.SetScale(explosionFxScale);
                    }
                }
                if (SoundIDToPlayOnDestroy != 0)
                {
                    PlaySoundEvent(newFX, SoundIDToPlayOnDestroy, 100);
                }
            }
            else if(SoundIDToPlayOnDestroy != 0)
            {
                // This branch runs only when there is no explosion effect. The sound then goes
                // through the owner's NetworkHandler; a projectile with no owner plays it locally
                // on itself.
                GameObject owner = GetComponent<RoR2.Projectile.ProjectileController>().owner;
                if (owner != null)
                {
                    owner.GetComponent<NetworkHandler>().PlaySoundNetworked(this.gameObject, SoundIDToPlayOnDestroy, 100, false);
                }
                else
                {
                    PlaySoundEvent(this.gameObject, SoundIDToPlayOnDestroy, 100);
                }
            }
        }

        //Networking UNET things

        private void UNetVersion()
        {
        }

        /// <summary>
        /// The component has no state to sync. OnSerialize writes nothing and returns false to
        /// report no change, and OnDeserialize reads nothing.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            return false;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
        }
    }
}
