/*
 * Keeps one character's mod state in step across host and clients using Unity's networking, with
 * Command methods sent to the server and ClientRpc methods sent back out to clients. Most features
 * follow one pattern: a public entry point acts locally where needed and then calls an Rpc on the
 * server or a Cmd on a client. The Cmd usually runs a shared Internal method on the server and
 * rebroadcasts through the Rpc, whose guards skip instances that already acted. Update drives the
 * periodic traffic (Ki, stats and animation parameters), throttled by a shared timer. Init must
 * run first to cache the character components the rest depends on.
 */
using R2API.Utils;
using RoR2;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace NS_ZenbeVex
{
    public class NetworkHandler : NetworkComponent
    {
        /// <summary>
        /// Update pushes netMsgTimer forward by this amount once the current time passes it, which
        /// sets the gap between periodic sends.
        /// </summary>
        private float netMsgCooldown = 0.1f; //Send a net message 10 times a second

        public string m_cachedCharacterAssetPrefabName = null;

        private NetworkIdentity thisInstance;

        /// <summary>
        /// Time after which the next periodic send may happen. NetworkKiData, NetworkStats and
        /// NetworkAnimationParameters read it, and UpdateNetMsgTimer moves it forward.
        /// </summary>
        private float netMsgTimer = 0f;

        public CharacterDirection m_characterDirection;
        public CharacterMotor m_characterMotor;
        public CharacterBody m_characterBody;

        private DoppelgangerHandler m_doppelgangerHandler;

        /// <summary>
        /// Latest animation values for this character. The authority instance (or a server
        /// doppelganger) fills them in UpdateAnimationData, while other instances receive them
        /// through the Cmd or Rpc below. ProcessAnimationParameters then applies them to the
        /// animator on every instance.
        /// </summary>
        private AnimationParameters m_animationParameters;

        private KiHandler m_kiHandler;

        /// <summary>
        /// While false, Update returns at once, so no periodic networking or animator driving
        /// happens for this object.
        /// </summary>
        public bool m_isMyModCharacter = false;

        /// <summary>
        /// Returns false when the object has no DoppelgangerHandler and otherwise forwards that
        /// handler's answer.
        /// </summary>
        public bool IsServerDoppelganger()
        {
            bool isServerDoppelganger = false;
            if (m_doppelgangerHandler != null)
            {
                isServerDoppelganger = m_doppelgangerHandler.IsServerDoppelganger();
            }
            return isServerDoppelganger;
        }

        // Start is called before the first frame update
        private void Start()
        {
            Init();
        }

        /// <summary>
        /// Init must have run before this can return true, because the three fields are only filled
        /// there.
        /// </summary>
        public bool IsSetup()
        {
            return
                m_characterMotor != null &&
                m_characterDirection != null &&
                m_characterBody != null;
        }

        /// <summary>
        /// Can be called more than once: the components are looked up again each time and the
        /// repeating invoke is restarted.
        /// </summary>
        public void Init()
        {
            MainPlugin.DebugLog("m_isMyModCharacter = " + m_isMyModCharacter);

            m_characterDirection = GetComponent<CharacterDirection>();
            m_characterMotor = GetComponent<CharacterMotor>();
            m_characterBody = GetComponent<CharacterBody>();
            m_kiHandler = GetComponent<KiHandler>();
            m_doppelgangerHandler = GetComponent<DoppelgangerHandler>();

            // A failed setup is only logged and Init goes on, so the boss branch below still reads
            // m_characterBody.
            if (!IsSetup())
            {
                MainPlugin.DebugLog("NetworkHandler::Init(); Failed; !IsSetup()");
            }

            //setup things for Bosses
            if (m_characterBody.isBoss && m_doppelgangerHandler != null)
            {
                m_doppelgangerHandler.SetIsDoppelganger(true);
                MainPlugin.AddComponents_AllCharacters(m_characterBody, true);
            }

            InitNetworkStuff();

            // Cancelling first keeps repeated Init calls from stacking several repeating invokes.
            // The check first runs after one second and then repeats every second until it cancels
            // itself.
            CancelInvoke(nameof(InitialiseAllCharacterModComponents));
            InvokeRepeating(nameof(InitialiseAllCharacterModComponents), 1f, 1f);
        }

        // Update is called once per frame
        void Update()
        {
            if (!m_isMyModCharacter)
            {
                return;
            }

            // Every step below dereferences the cached components, so nothing runs until all three
            // exist.
            if (IsSetup())
            {
                // Ki and stats are sent only by the authority instance, while animation data is
                // gathered by the authority or by a server-side doppelganger, which has no owning
                // client to do it.
                bool wasAuthority = false;
                if (IsAuthority())
                {
                    wasAuthority = true;

                    NetworkKiData();
                    NetworkStats();
                }

                if (IsServerDoppelganger())
                {
                    wasAuthority = true;
                }   

                if (wasAuthority)
                {
                    UpdateAnimationData();
                }
                // Runs on every instance so remote copies also apply the parameters they received.
                ProcessAnimationParameters();
                // Must come after the sends above: they all test Time.time against the old timer
                // value in this frame before it is moved forward.
                UpdateNetMsgTimer();
            } 
        }

        /// <summary>
        /// Tries to Init each CharacterModComponent on this object that is not yet initialised. A
        /// component that still reports not initialised keeps the repeating invoke alive, so it is
        /// retried on the next one-second tick. Once a pass finds every component initialised, the
        /// invoke is cancelled.
        /// </summary>
        private void InitialiseAllCharacterModComponents()
        {
            bool allInitialised = true;

            var modComponents = transform.GetComponents<CharacterModComponent>();
            foreach (CharacterModComponent modComponent in modComponents)
            {
                if (modComponent != null)
                {
                    if (!modComponent.IsInit())
                    {
                        modComponent.Init();
                        if (!modComponent.IsInit())
                        {
                            allInitialised = false;
                            MainPlugin.DebugLog("InitialiseAllCharacterModComponents(); Init Failed: " + modComponent.GetType().Name);
                        }
                        else
                        {
                            if (IsAuthority())
                            {
                                MainPlugin.DebugLog("InitialiseAllCharacterModComponents(); Init Success: " + modComponent.GetType().Name);
                            } else
                            {
                                MainPlugin.DebugLog("InitialiseAllCharacterModComponents(); NON-AUTHROITY; Init Success: " + modComponent.GetType().Name);
                            }
                        }
                    }
                }
            }

            if (allInitialised == true)
            {
                CancelInvoke(nameof(InitialiseAllCharacterModComponents));
            }
        }

        private void InitNetworkStuff()
        {
            thisInstance = GetComponent<NetworkIdentity>();
        }

        /// <summary>
        /// Example with the 0.1 cooldown: at time 5.03 and timer 5.00, this frame's sends happen
        /// and the timer becomes 5.13, so frames before 5.13 send nothing.
        /// </summary>
        private void UpdateNetMsgTimer()
        {
            if (Time.time > netMsgTimer)
            {
                netMsgTimer = Time.time + netMsgCooldown;
            }
        }

        /// <summary>
        /// Copies m_animationParameters into the model animator's parameters.
        /// </summary>
        public void ProcessAnimationParameters()
        {
            // When the animator reference is missing, it is filled from the model's children and
            // this frame is skipped, so the values are applied from the next frame on.
            if (!m_characterDirection.modelAnimator)
            {
                m_characterDirection.modelAnimator = m_characterBody.modelLocator.modelTransform.GetComponentInChildren<Animator>();
                MainPlugin.DebugError($"Failed to Process Animation parameters, Model Animator was missing, auto filling from {m_characterBody.modelLocator.modelTransform.name}");
                return;
            }

            m_characterDirection.modelAnimator.SetBool("isMoving", m_animationParameters.isMoving);
            m_characterDirection.modelAnimator.SetBool("isGrounded", m_animationParameters.isGrounded);
            m_characterDirection.modelAnimator.SetFloat("isGroundedFloat", m_animationParameters.isGroundedFloat);
            m_characterDirection.modelAnimator.SetFloat("moveSpeedScale", m_animationParameters.moveSpeedScale);

            // speedScale is read from this same animator in UpdateAnimationData, so on the
            // authority this writes back the value it just read.
            m_characterDirection.modelAnimator.SetFloat("speedScale", m_animationParameters.speedScale);
        }

        #region Animation Parameters
        [ClientRpc]
        void RpcSetAnimationParameters(AnimationParameters animParams)
        {
            // The server already stored the value in the Cmd or produced it itself, and the
            // authority owns the value, so only other clients take it.
            if (isServer) { return; }
            if (IsAuthority()) { return; }

            m_animationParameters = animParams;
        }

        [Command]
        void CmdSetAnimationParameters(AnimationParameters animParams)
        {
            // Stores the values on the server before rebroadcasting, which lets a listen host's
            // own copy animate the remote player.
            m_animationParameters = animParams;
            RpcSetAnimationParameters(animParams);
        }

        /// <summary>
        /// Throttled by netMsgTimer. On the server the values go straight to clients; on a client
        /// they go to the server, whose Cmd rebroadcasts them.
        /// </summary>
        private void NetworkAnimationParameters()
        {
            if (Time.time > netMsgTimer)
            {
                if (isServer)
                {
                    this.RpcSetAnimationParameters(m_animationParameters);
                    return;
                }
                if (isClient)
                {
                    this.CmdSetAnimationParameters(m_animationParameters);
                }
            }
        }

        public void UpdateAnimationData()
        {
            // Only the instance that owns the movement (or a server doppelganger) may produce the
            // values, because the others would overwrite received data with their own local
            // guesses.
            if (!IsAuthority() && !IsServerDoppelganger())
            {
                MainPlugin.DebugLog($"UpdateAnimationData() Being Called on Non-Authority!");
                return;
            }

            if (!IsSetup())
            {
                MainPlugin.DebugLog($"UpdateAnimationData() Failed; !IsSetup()");
                return;
            }

            if (m_characterDirection.modelAnimator == null)
            {
                MainPlugin.DebugLog("characterDirection.modelAnimator == null");
                return;
            }

            // A velocity magnitude at or below 0.01 counts as standing still, and airborne
            // movement never counts as moving.
            m_animationParameters.isMoving = m_characterMotor.isGrounded && m_characterMotor.velocity.magnitude > 0.01f;
            m_animationParameters.isGrounded = m_characterMotor.isGrounded;
            m_animationParameters.isGroundedFloat = m_characterMotor.isGrounded ? 1f : 0f;
            // Maps the speed ratio to half its distance from 1. For example, moveSpeed 14 and
            // baseMoveSpeed 7 give (2 - 1) * 0.5 + 1 = 1.5, and equal speeds give 1.
            m_animationParameters.moveSpeedScale = (m_characterBody.moveSpeed / m_characterBody.baseMoveSpeed - 1f) * 0.5f + 1f;
            m_animationParameters.speedScale = m_characterDirection.modelAnimator.GetFloat("speedScale");

            NetworkAnimationParameters();
        }
        #endregion

        #region Ki
        /// <summary>
        /// Throttled by netMsgTimer. The owner pushes its max and current Ki to the server copy; no
        /// Rpc forwards them to other clients.
        /// </summary>
        private void NetworkKiData()
        {
            if (!IsAuthority())
            {
                return;
            }

            if (Time.time > netMsgTimer)
            {
                this.CmdSetMaxKi(this.gameObject, m_kiHandler.GetMaxKi());
                this.CmdSetCurrentKi(this.gameObject, m_kiHandler.GetCurrentKi());
            }
        }

        [Command]
        public void CmdSetMaxKi(GameObject characterGO, float value)
        {
            // On the server, an authority instance already holds these values locally, so it skips
            // the write.
            if (IsAuthority())
            {
                return;
            }
            characterGO.GetComponent<KiHandler>().SetMaxKi(value);
        }

        [Command]
        public void CmdSetCurrentKi(GameObject characterGO, float value)
        {
            if (IsAuthority())
            {
                return;
            }
            characterGO.GetComponent<KiHandler>().SetCurrentKi(value);
        }
        #endregion

        #region Refill Ki
        /// <summary>
        /// Lets any side ask for a refill. The server relays it to all clients, and only the
        /// authority instance refills, so the Ki owner applies it once.
        /// </summary>
        [Command]
        public void CmdRefillKi(float percentVal)
        {
            RpcRefillKi(percentVal);
        }

        /// <summary>
        /// A missing KiHandler makes this a no-op.
        /// </summary>
        [ClientRpc]
        private void RpcRefillKi(float percentVal)
        {
            if (!IsAuthority())
            {
                return;
            }

            KiHandler kiComp = GetComponent<KiHandler>();
            if (kiComp)
            {
                kiComp.RefillKi(percentVal);
            }
        }
        #endregion

        #region UltraInstinct
        /// <summary>
        /// Only the authority instance plays the dodge visual and pays the Ki, taking kiCost off
        /// the current Ki by adding its negative.
        /// </summary>
        [ClientRpc]
        public void RpcUltrainstinctDodge(float kiCost)
        {
            if (!IsAuthority())
            {
                return;
            }

            GetComponent<TransformationHandler>().UltraInstinctDodge_Visual();
            m_kiHandler.AddCurrentKi(-kiCost);
        }
        #endregion

        #region Transform Into
        /// <summary>
        /// On the server, the authority instance skips both steps. Otherwise the server transforms
        /// its copy and then rebroadcasts to clients.
        /// </summary>
        [Command]
        void CmdTransformIntoNetworked(GameObject characterGO, string transformationStateName, int masteryLevel)
        {
            if (IsAuthority())
            {
                return;
            }

            InternalTransformIntoNetworked(characterGO, transformationStateName, masteryLevel);
            RpcTransformIntoNetworked(characterGO, transformationStateName, masteryLevel);
        }

        [ClientRpc]
        void RpcTransformIntoNetworked(GameObject characterGO, string transformationStateName, int masteryLevel)
        {
            if (IsAuthority())
            {
                return;
            }

            InternalTransformIntoNetworked(characterGO, transformationStateName, masteryLevel);
        }

        /// <summary>
        /// The transformation travels by name and is rebuilt on each receiver from the loaded
        /// transformation bank, with the sender's mastery level applied before it is entered. A
        /// null object, a missing handler or a name that yields no transformation makes this return
        /// silently.
        /// </summary>
        private void InternalTransformIntoNetworked(GameObject characterGO, string transformationStateName, int masteryLevel)
        {
            if (characterGO == null) { return; }

            TransformationHandler characterTransformationHandler = characterGO.GetComponent<TransformationHandler>();
            if (characterTransformationHandler == null) { return; }

            var transformation = GeneratedTransformations.GenerateTransformation(TransformationBank.FindLoadedTransformationIndex(transformationStateName));
            if (transformation == null) { return; }
            transformation.RuntimeValues.SetCurrentLevel(masteryLevel);
            characterTransformationHandler.TransformInto(transformation, -1, true, false, true);
        }

        /// <summary>
        /// Sends by the state's name. Neither path transforms this instance here, and the Cmd and
        /// Rpc both skip the authority instance.
        /// </summary>
        public void TransformIntoNetworked(TransformationState tState, int masteryLevel)
        {
            if (IsServer())
            {
                this.RpcTransformIntoNetworked(this.gameObject, tState.GetName(), masteryLevel);
            }
            else
            {
                this.CmdTransformIntoNetworked(this.gameObject, tState.GetName(), masteryLevel);
            }
        }
        #endregion

        #region Play Animation
        [ClientRpc]
        void RpcPlayAnimationNetworked(GameObject characterGO, string animName, float transitionTime, int layerIdx, bool fromServerToAuthoritiveClient)
        {
            // The server has already played the animation, and the authority usually has too,
            // unless the flag asks that the owning client also play it.
            if (this.isServer || (!fromServerToAuthoritiveClient && this.IsAuthority())) { return; }
            MainPlugin.AnimatorPlayAnimation(
                characterGO.GetComponent<CharacterDirection>().modelAnimator, 
                animName, 
                transitionTime, 
                layerIdx);
        }

        /// <summary>
        /// Plays on the server copy first, then relays to clients with the caller's flag.
        /// </summary>
        [Command]
        void CmdPlayAnimationNetworked(GameObject characterGO, string animName, float transitionTime, int layerIdx, bool fromServerToAuthoritiveClient)
        {
            MainPlugin.AnimatorPlayAnimation(
                characterGO.GetComponent<CharacterDirection>().modelAnimator,
                animName,
                transitionTime,
                layerIdx);

            RpcPlayAnimationNetworked(characterGO, animName, transitionTime, layerIdx, fromServerToAuthoritiveClient);
        }

        public void PlayAnimationNetworked(GameObject characterGO, string animName, float transitionTime = 0f, int layerIdx = 0, bool fromServerToAuthoritiveClient = false)
        {
            PlayAnimationNetworked(characterGO.GetComponent<CharacterDirection>(), animName, transitionTime, layerIdx, fromServerToAuthoritiveClient);
        }

        /// <summary>
        /// Sends first and then plays locally, so the caller never waits on the network. A client
        /// always sends the flag as false, which keeps its own owning instance from playing twice.
        /// </summary>
        public void PlayAnimationNetworked(CharacterDirection characterDirection, string animName, float transitionTime = 0f, int layerIdx = 0, bool fromServerToAuthoritiveClient = false)
        {
            if (characterDirection.modelAnimator == null)
            {
                MainPlugin.DebugLog($"NetworkComponent::PlayAnimationNetworked(): Failed; characterDirection.modelAnimator is NULL");
                return;
            }
            if (this.IsServer())
            {
                this.RpcPlayAnimationNetworked(characterDirection.gameObject, animName, transitionTime, layerIdx, fromServerToAuthoritiveClient);
            }
            else if (this.IsClient())
            {
                this.CmdPlayAnimationNetworked(characterDirection.gameObject, animName, transitionTime, layerIdx, false);
            }

            MainPlugin.AnimatorPlayAnimation(
                characterDirection.modelAnimator,
                animName,
                transitionTime,
                layerIdx);
        }
        #endregion

        #region Play Sound
        [Command]
        void CmdPlaySoundNetworked(GameObject source, uint soundID, int odds, bool isVoice)
        {
            if (IsAuthority())
            {
                return;
            }

            InternalPlaySoundEvent(source, soundID, odds, isVoice);

            RpcPlaySoundNetworked(source, soundID, odds, isVoice);
        }

        [ClientRpc]
        void RpcPlaySoundNetworked(GameObject source, uint soundID, int odds, bool isVoice)
        {
            // The server and the owner already played the sound, so only other clients play it
            // here.
            if (IsServer() || IsAuthority())
            {
                return;
            }

            InternalPlaySoundEvent(source, soundID, odds, isVoice);
        }

        /// <summary>
        /// The isVoice flag picks MainPlugin's voice or plain sound path, and both receive the same
        /// odds value.
        /// </summary>
        private void InternalPlaySoundEvent(GameObject source, uint soundID, int odds, bool isVoice)
        {
            if (isVoice)
            {
                MainPlugin.PlayVoiceSoundEvent(source, soundID, odds);
            }
            else
            {
                MainPlugin.PlaySoundEvent(source, soundID, odds);
            }
        }

        /// <summary>
        /// A soundID of 0 is treated as "no sound", and nothing plays or is sent. Otherwise the
        /// sound plays locally first and then goes out.
        /// </summary>
        public void PlaySoundNetworked(GameObject source, uint soundID, int odds = 100, bool isVoice = false)
        {
            if (soundID == 0) { return; }

            InternalPlaySoundEvent(source, soundID, odds, isVoice);

            if (IsServer())
            {
                RpcPlaySoundNetworked(source, soundID, odds, isVoice);
            }
            else
            {
                CmdPlaySoundNetworked(source, soundID, odds, isVoice);
            }  
        }
        #endregion

        /// <summary>
        /// Carries a DamageInfo in plain fields so a client can send it in a Command. The enums
        /// travel as int and uint and are cast back on arrival. Only these eight members cross; any
        /// other DamageInfo member keeps what a fresh DamageInfo has.
        /// </summary>
        public struct DamageInfoData
        {
            public GameObject attacker;
            public bool crit;
            public float damage;
            public int damageColorIndex;
            public uint damageType;
            public Vector3 force;
            public float procCoefficient;
            public Vector3 position;

            public DamageInfoData(DamageInfo damageInfo)
            {
                attacker = damageInfo.attacker;
                crit = damageInfo.crit;
                damage = damageInfo.damage;
                damageColorIndex = (int)damageInfo.damageColorIndex;
                damageType = (uint)(ulong)damageInfo.damageType;
                force = damageInfo.force;
                procCoefficient = damageInfo.procCoefficient;
                position = damageInfo.position;
            }

            public DamageInfo GetAsDamageInfo()
            {
                return new DamageInfo()
                {
                    attacker = attacker,
                    crit = crit,
                    damage = damage,
                    damageColorIndex = (DamageColorIndex)damageColorIndex,
                    damageType = (DamageType)damageType,
                    force = force,
                    procCoefficient = procCoefficient,
                    position = position
                };
            }
        }

        #region Apply Damage
        [Command]
        void CmdApplyDamageNetworked(DamageInfoData damageInfoData, GameObject hurtboxGO)
        {
            InternalApplyDamageNetworked(damageInfoData.GetAsDamageInfo(), hurtboxGO);
        }

        /// <summary>
        /// Damage is applied on the server. An upward force first forces the target off the ground
        /// for 0.1 so the push can lift it. The hit events fire only when a HealthComponent is
        /// found in the hurtbox object or its children.
        /// </summary>
        private void InternalApplyDamageNetworked(DamageInfo damageInfo, GameObject hurtboxGO)
        {
            if (hurtboxGO == null) { return; }

            CharacterMotor motor = hurtboxGO.GetComponent<CharacterMotor>();
            if (motor != null && damageInfo.force.y > 0f)
            {
                motor.Motor.ForceUnground(0.1f);
            }

            HealthComponent hurtboxHealth = hurtboxGO.GetComponentInChildren<HealthComponent>();
            if (hurtboxHealth != null)
            {
                hurtboxHealth.TakeDamage(damageInfo);
                GlobalEventManager.instance.OnHitEnemy(damageInfo, hurtboxHealth.gameObject);
                GlobalEventManager.instance.OnHitAll(damageInfo, hurtboxHealth.gameObject);
            }
        }

        /// <summary>
        /// The host applies the damage directly, while a client packs it into DamageInfoData and
        /// lets the server apply it.
        /// </summary>
        public void ApplyDamageNetworked(DamageInfo damageInfo, GameObject hurtboxGO)
        {
            if (IsServer())
            {
                InternalApplyDamageNetworked(damageInfo, hurtboxGO);
            } else 
            {
                CmdApplyDamageNetworked(new DamageInfoData(damageInfo), hurtboxGO);
            }
        }
        #endregion

        #region Apply Buff

        /// <summary>
        /// The buff index arrives as an int and is cast back to BuffIndex.
        /// </summary>
        [Command]
        void CmdApplyBuffNetworked(GameObject characterbodyGO, int buffIndexData, float buffDuration)
        {
            InternalApplyBuffNetworked(characterbodyGO, (BuffIndex)buffIndexData, buffDuration);
        }

        /// <summary>
        /// Adds the timed buff only on the instance that runs it, which is the server in both
        /// ApplyBuffNetworked paths.
        /// </summary>
        private void InternalApplyBuffNetworked(GameObject characterbodyGO, BuffIndex buffIndex, float buffDuration)
        {
            if (characterbodyGO != null)
            {
                characterbodyGO.GetComponent<CharacterBody>().AddTimedBuff(buffIndex, buffDuration);
            }
        }

        /// <summary>
        /// A null target or a null BuffDef ends the call before anything is sent.
        /// </summary>
        public void ApplyBuffNetworked(GameObject characterbodyGO, BuffDef buffdef, float buffDuration)
        {
            if (characterbodyGO == null) { return; }
            if (buffdef == null) { return; }
            ApplyBuffNetworked(characterbodyGO, buffdef.buffIndex, buffDuration);
        }

        public void ApplyBuffNetworked(GameObject characterbodyGO, BuffIndex buffIndex, float buffDuration)
        {
            if (IsServer())
            {
                InternalApplyBuffNetworked(characterbodyGO, buffIndex, buffDuration);
            }
            else
            {
                CmdApplyBuffNetworked(characterbodyGO, (int)buffIndex, buffDuration);
            }
        }
        #endregion

        #region SpawnFX
        /// <summary>
        /// The server spawns its own copy unless the server instance is the authority, then relays
        /// to clients with the caller's flag.
        /// </summary>
        [Command]
        void CmdSpawnFXNetworked(string fxName, Vector3 pos, Quaternion rotation, float lifetime, float particleScale, bool executeOnAuthorityForRPC)
        {
            if (!IsAuthority())
            {
                InternalSpawnFX(fxName, pos, rotation, lifetime, particleScale);
            }

            RpcSpawnFXNetworked(fxName, pos, rotation, lifetime, particleScale, executeOnAuthorityForRPC);
        }

        [ClientRpc]
        void RpcSpawnFXNetworked(string fxName, Vector3 pos, Quaternion rotation, float lifetime, float particleScale, bool executeOnAuthorityForRPC)
        {
            // Clients other than the owner always spawn the effect; the owner spawns it only when
            // executeOnAuthorityForRPC is true.
            if (IsServer() || (!executeOnAuthorityForRPC && IsAuthority()))
            {
                return;
            }

            InternalSpawnFX(fxName, pos, rotation, lifetime, particleScale);
        }

        /// <summary>
        /// Resolves the effect by name through AssetFinder, so the name must match a known asset on
        /// every receiver. A particleScale above zero multiplies each child particle system's
        /// constant start size. For example, 2 × 1.5 gives 3. The default -1 leaves the sizes
        /// alone.
        /// </summary>
        private GameObject InternalSpawnFX(string fxName, Vector3 pos, Quaternion rotation, float lifetime, float particleScale)
        {
            GameObject assetGO = AssetFinder.FindAsset(fxName).assetGO;
            if (assetGO != null)
            {
                var clone = MainPlugin.SpawnFX(assetGO, pos, rotation, lifetime);
                if (particleScale > 0f)
                {
                    var visualEffects = clone.GetComponentsInChildren<ParticleSystem>();
                    foreach (ParticleSystem vEffect in visualEffects)
                    {
                        var main = vEffect.main;
                        main.startSize = main.startSize.constant * particleScale;
                    }
                }
                return clone;
            }
            return null;
        }

        /// <summary>
        /// Only the effect's name is sent. The server path spawns nothing on the server itself, and
        /// on either path the caller's own client gets the effect only through the Rpc flag.
        /// </summary>
        public void SpawnFXNetworked(GameObject fx, Vector3 pos, Quaternion rotation, float lifetime = -1f, float particleScale = -1f, bool executeOnAuthorityForRPC = false)
        {
            if (fx == null)
            {
                MainPlugin.DebugLog("GokuSkillState::SpawnGONetworked(): Cant Spawn, fx is NULL");
                return;
            }

            if (IsServer())
            {
                RpcSpawnFXNetworked(fx.name, pos, rotation, lifetime, particleScale, executeOnAuthorityForRPC);
            }
            else
            {
                CmdSpawnFXNetworked(fx.name, pos, rotation, lifetime, particleScale, executeOnAuthorityForRPC);
            }
        }
        #endregion

        #region SetDuoSkillData
        [Command]
        private void CmdSetDuoSkillDataNetworked(string newDuoSkillName)
        {
            RpcSetDuoSkillDataNetworked(newDuoSkillName);
        }

        [ClientRpc]
        private void RpcSetDuoSkillDataNetworked(string newDuoSkillName)
        {
            if (IsAuthority()) { return; }
            InternalSetDuoSkillDataNetworked(newDuoSkillName);
        }


        private void InternalSetDuoSkillDataNetworked(string newDuoSkillName)
        {
            GetComponent<DuoSkillHandler>().SetDeferredDuoSkill(newDuoSkillName);
        }

        /// <summary>
        /// Only the authority may change the value: it sets its own copy first, then the Rpc
        /// (direct or through the Cmd) updates every non-authority copy.
        /// </summary>
        public void SetDuoSkillDataNetworked(string newDuoSkillName)
        {
            if (!IsAuthority())
            {
                MainPlugin.DebugLog($"SetDuoSkillDataNetworked(); Failed, not authority...");
                return;
            }
            InternalSetDuoSkillDataNetworked(newDuoSkillName);
            if (IsServer())
            {
                RpcSetDuoSkillDataNetworked(newDuoSkillName);
            }
            else
            {
                CmdSetDuoSkillDataNetworked(newDuoSkillName);
            }
        }
        #endregion

        #region SetDuoSkillAccept
        [Command]
        private void CmdSetDuoSkillAcceptedNetworked(bool value)
        {
            RpcSetDuoSkillAcceptedNetworked(value);
        }

        [ClientRpc]
        private void RpcSetDuoSkillAcceptedNetworked(bool value)
        {
            if (IsAuthority()) { return; }
            InternalSetDuoSkillAcceptedNetworked(value);
        }

        private void InternalSetDuoSkillAcceptedNetworked(bool value)
        {
            GetComponent<DuoSkillHandler>().m_duoSkillAccepted = value;
        }

        /// <summary>
        /// Follows the same pattern as SetDuoSkillDataNetworked. A call from a non-authority
        /// instance returns silently, without a log.
        /// </summary>
        public void SetDuoSkillAcceptedNetworked(bool value)
        {
            if (!IsAuthority())
            {
                return;
            }
            InternalSetDuoSkillAcceptedNetworked(value);
            if (IsServer())
            {
                RpcSetDuoSkillAcceptedNetworked(value);
            }
            else
            {
                CmdSetDuoSkillAcceptedNetworked(value);
            }
        }
        #endregion

        #region SetCanUseDuoSkillForStage
        /// <summary>
        /// The server only relays this value. Non-authority copies store it with false as the
        /// second argument, and the authority is expected to have set its own value.
        /// </summary>
        [Command]
        public void CmdSetCanUseDuoSkillForStageNetworked(bool value)
        {
            RpcSetCanUseDuoSkillForStageNetworked(value);
        }

        [ClientRpc]
        private void RpcSetCanUseDuoSkillForStageNetworked(bool value)
        {
            if (IsAuthority()) { return; }
            GetComponent<DuoSkillHandler>().SetCanUseDuoSkillForStage(value, false);
        }
        #endregion

        #region SetCharacterStats
        /// <summary>
        /// Runs on the server copy and then on every client. InternalSetCharacterStatsNetworked
        /// skips the authority, which is the source of the stats.
        /// </summary>
        [Command]
        public void CmdSetCharacterStatsNetworked(NetworkedStats networkedStats)
        {
            InternalSetCharacterStatsNetworked(networkedStats);
            RpcSetCharacterStatsNetworked(networkedStats);
        }

        [ClientRpc]
        private void RpcSetCharacterStatsNetworked(NetworkedStats networkedStats)
        {
            InternalSetCharacterStatsNetworked(networkedStats);
        }

        private void InternalSetCharacterStatsNetworked(NetworkedStats networkedStats)
        {
            if (IsAuthority()) { return; }
            GetComponent<NetworkedStatsHandler>().SetNetworkedStats(networkedStats);
        }

        /// <summary>
        /// Throttled by netMsgTimer, like the Ki data.
        /// </summary>
        private void NetworkStats()
        {
            if (!IsAuthority())
            {
                return;
            }

            if (Time.time > netMsgTimer)
            {
                CmdSetCharacterStatsNetworked(GetComponent<NetworkedStatsHandler>().GetNetworkedStats());
            }
        }

        #endregion

        #region OnKilled

        /// <summary>
        /// Static, so one set of listeners serves every NetworkHandler. It is invoked only on the
        /// authority instance of the handler that reports the kill.
        /// </summary>
        public delegate void OnEnemyKilled_DelegateDeclaration(GameObject attackerGO, float victimTotalHealth);
        public static OnEnemyKilled_DelegateDeclaration s_onEnemyKilled_Delegate;

        [ClientRpc]
        void RpcOnKilledNetworked(GameObject attackerGO, float victimMaxHealth)
        {
            // Only the owning instance runs the listeners, and a null attacker is dropped on this
            // path.
            if (!IsAuthority()) { return; }
            if (attackerGO != null)
            {
                InternalOnKilledNetworked(attackerGO, victimMaxHealth);
            }
        }

        private void InternalOnKilledNetworked(GameObject attackerGO, float victimMaxHealth)
        {
            if (s_onEnemyKilled_Delegate != null)
            {
                s_onEnemyKilled_Delegate(attackerGO, victimMaxHealth);
            }
        }

        /// <summary>
        /// An authority instance invokes the listeners at once. Otherwise an Rpc carries the call
        /// to the owner, which is why this must be called on the server for the Rpc to go out.
        /// </summary>
        public void OnKilledNetworked(GameObject attackerGO, float victimMaxHealth)
        {
            if (IsAuthority())
            {
                InternalOnKilledNetworked(attackerGO, victimMaxHealth);
                return;
            }
            RpcOnKilledNetworked(attackerGO, victimMaxHealth);
        }
        #endregion

        #region OnDamaged

        public delegate void OnEnemyDamaged_DelegateDeclaration(GameObject attackerGO, float damageDealt, float victimMaxHealth);
        public static OnEnemyDamaged_DelegateDeclaration s_onEnemyDamaged_Delegate;

        /// <summary>
        /// Mirrors RpcOnKilledNetworked, with the damage dealt added.
        /// </summary>
        [ClientRpc]
        void RpcOnDamagedNetworked(GameObject attackerGO, float damageDealt, float victimMaxHealth)
        {
            if (!IsAuthority()) { return; }
            if (attackerGO != null)
            {
                InternalOnDamagedNetworked(attackerGO, damageDealt, victimMaxHealth);
            }
        }

        private void InternalOnDamagedNetworked(GameObject attackerGO, float damageDealt, float victimMaxHealth)
        {
            if (s_onEnemyDamaged_Delegate != null)
            {
                s_onEnemyDamaged_Delegate(attackerGO, damageDealt, victimMaxHealth);
            }
        }

        /// <summary>
        /// Follows the same authority or Rpc routing as OnKilledNetworked.
        /// </summary>
        public void OnDamagedNetworked(GameObject attackerGO, float damageDealt, float victimMaxHealth)
        {
            if (IsAuthority())
            {
                InternalOnDamagedNetworked(attackerGO, damageDealt, victimMaxHealth);
                return;
            }
            RpcOnDamagedNetworked(attackerGO, damageDealt, victimMaxHealth);
        }
        #endregion

        #region CallFunction
        // The functions that a client's CmdCallFunction may call: (assemblyName, classTypeName, functionName), added by the pack that owns them
        public static readonly HashSet<(string, string, string)> s_callableFunctions = new HashSet<(string, string, string)>();

        /// <summary>
        /// Runs only when checkAuthority is false or when this instance is the authority. A static
        /// call looks up the type by name and assembly and invokes the named method with no
        /// instance. GetMethod by name alone throws when that type has several overloads with the
        /// name. An instance call looks the component up by type name on this GameObject and
        /// invokes the method on it. A type, method or component that is not found makes it a
        /// silent no-op.
        /// </summary>
        public void InternalCallFunction(in string assemblyName, in string classTypeName, in string functionName, bool isStaticFunction, bool checkAuthority, params object[] functionParams)
        {
            if ((checkAuthority && IsAuthority()) || !checkAuthority)
            {
                Type classType = MainPlugin.FindTypeInAssembly(classTypeName, assemblyName);

                if (isStaticFunction)
                {
                    if (classType != null)
                    {
                        var methodInfo = classType.GetMethod(functionName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
                        if (methodInfo != null)
                        {
                            methodInfo.Invoke(null, functionParams);
                        }
                    }
                }
                else
                {
                    var component = GetComponent(classTypeName);
                    if (component != null)
                    {
                        component.InvokeMethod(functionName, functionParams);
                    }
                }
            }
        }

        [ClientRpc]
        private void RpcCallFunction(string assemblyName, string classTypeName, string functionName, GameObject param_GO, bool isStaticFunction, bool checkAuthority)
        {
            // The server already ran the call in CmdCallFunction when callOnServer was set.
            if (IsServer()) { return; }

            InternalCallFunction(assemblyName, classTypeName, functionName, isStaticFunction, checkAuthority, param_GO);
        }

        [Command]
        public void CmdCallFunction(string assemblyName, string classTypeName, string functionName, GameObject param_GO, bool isStaticFunction, bool checkAuthority, bool callOnServer, bool callOnClients)
        {
            // The triple must match an entry exactly; anything else is dropped before any
            // reflection runs. The two flags then choose the server, the clients, both, or
            // neither.
            if (!s_callableFunctions.Contains((assemblyName, classTypeName, functionName))) { return; }

            if (callOnServer)
            {
                InternalCallFunction(assemblyName, classTypeName, functionName, isStaticFunction, checkAuthority, param_GO);
            }
            if (callOnClients)
            {
                RpcCallFunction(assemblyName, classTypeName, functionName, param_GO, isStaticFunction, checkAuthority);
            }
        }
        #endregion

        #region SetGrabbedMotorPositions
        [Command]
        public void CmdSetGrabbedMotorPositions(GameObject[] enemies, Vector3 position)
        {
            SetGrabbedMotorPositions(enemies, position);
        }

        /// <summary>
        /// Moves living grabbed enemies to a target position. A pure client forwards the whole
        /// request to the server, so only the server or host moves anything. Null entries, bodies
        /// without a HealthComponent and dead bodies are skipped.
        /// </summary>
        public void SetGrabbedMotorPositions(GameObject[] enemies, Vector3 position)
        {
            if (enemies == null) { return; }

            if (IsClient() && !IsServer())
            {
                CmdSetGrabbedMotorPositions(enemies, position);
                return;
            }

            for (int i = 0; i < enemies.Length; i++)
            {
                GameObject enemyGO = enemies[i];
                if (enemyGO == null) { continue; }
                CharacterBody enemyBody = enemyGO.GetComponent<CharacterBody>();
                if (enemyBody == null) { continue; }
                if (enemyBody.healthComponent == null) { continue; }
                if (!enemyBody.healthComponent.alive) { continue; }

                // The radius is never below 0.3. For example, a body radius of 0.2 is raised to
                // 0.3.
                float radius = Mathf.Max(0.3f, enemyBody.radius);
                Vector3 enemyTargetPos = position;

                //is above ground?
                Vector3 enemyPos = enemyBody.transform.position;
                Vector3 direction = Vector3.zero;
                RaycastHit raycastHit;
                // On a reported world hit, the target becomes the hit point pushed out along the
                // surface normal by the radius. For example, a point (0,0,0), normal up and radius
                // 0.5 give (0,0.5,0). With no hit, the requested position is used as is.
                if (Physics.SphereCast(enemyPos, radius, direction, out raycastHit, 0f, LayerIndex.world.mask, QueryTriggerInteraction.Ignore))
                {
                    enemyTargetPos = raycastHit.point + raycastHit.normal * radius;
                }

                // Velocity is cleared before moving so leftover motion does not carry the enemy
                // away from the grab point. The move uses the character motor when there is one,
                // then a Rigidbody, and otherwise sets the transform directly.
                if (enemyBody.characterMotor != null)
                {
                    enemyBody.characterMotor.velocity = Vector3.zero;
                    enemyBody.characterMotor.Motor.SetPosition(enemyTargetPos, false);
                }
                else
                {
                    if (enemyBody.GetComponent<Rigidbody>() != null)
                    {
                        Rigidbody rigidbody = enemyBody.GetComponent<Rigidbody>();
                        rigidbody.velocity = Vector3.zero;
                        rigidbody.MovePosition(enemyTargetPos);
                    }
                    else
                    {
                        enemyBody.transform.position = enemyTargetPos;
                    }
                }
            }
        }
        #endregion

        #region TeleportBody

        /// <summary>
        /// Teleports the server copy. When the sender does not have authority, the teleport is also
        /// sent to every client.
        /// </summary>
        [Command]
        public void CmdTeleportBody(GameObject bodyGO, Vector3 position, bool resetState)
        {
            OnTeleportBody(bodyGO, position, resetState);

            if (!hasAuthority)
            {
                RpcTeleportBody(bodyGO, position, resetState);
            }
        }

        [ClientRpc]
        public void RpcTeleportBody(GameObject bodyGO, Vector3 position, bool resetState)
        {
            OnTeleportBody(bodyGO, position, resetState);
        }

        /// <summary>
        /// With resetState, the first EntityStateMachine found under the body returns to its main
        /// state before the move. A body without CharacterBody or a state machine skips that reset
        /// and is still teleported.
        /// </summary>
        private void OnTeleportBody(GameObject bodyGO, Vector3 position, bool resetState)
        {
            if (resetState)
            {
                CharacterBody body = bodyGO.GetComponent<CharacterBody>();
                if (body != null)
                {
                    EntityStateMachine entityStateMachine = body.GetComponentInChildren<EntityStateMachine>();
                    if (entityStateMachine != null)
                    {
                        entityStateMachine.SetNextStateToMain();
                    }
                }
            }

            TeleportHelper.TeleportGameObject(bodyGO, position);
        }
        #endregion
    }
}
