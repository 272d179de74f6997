/*
 * Caches references to the character's components once in Awake and hands them out through
 * getters. The CustomDataHandler and BonusStatHandler come from the body's master rather than this
 * object, so they are looked up lazily and fetched again until found. Update does nothing until
 * Init has set m_init. From then on, the first frame calls OnFirstUpdate once and every frame
 * calls InternalUpdate, both meant for subclasses. The stun and state queries test the type of the
 * entity state machine's current state.
 */
using RoR2;
using Rewired;

namespace NS_ZenbeVex
{
    public class CharacterModComponent : NetworkComponent
    {
        private CharacterBody m_characterBody = default;
        private CharacterMotor m_characterMotor = default;
        private InputBankTest m_inputBank = default;
        private CharacterModelSwapBase m_characterModelSwap = default;
        private EntityStateMachine m_entityStateMachine = default;
        private CharacterDirection m_characterDirection = default;
        private CachedCharacterName m_cachedCharacterName = default;
        private NetworkHandler m_networkHandler = default;
        private CustomDataHandler m_customDataHandler = default;
        private BonusStatHandler m_bonusStatHandler = default;
        private bool m_init = default;

        protected UnityEngine.Networking.NetworkIdentity m_networkIdentity = default;

        private NetworkUser m_networkUser = default;

        private bool m_triggeredFirstUpdate = default;

        public CharacterBody GetCharacterBody() { return m_characterBody; }
        public CharacterMotor GetCharacterMotor() { return m_characterMotor; }
        public InputBankTest GetInputBank() { return m_inputBank; }
        public CharacterModelSwapBase GetCharacterModelSwap() { return m_characterModelSwap; }
        public EntityStateMachine GetEntityStateMachine() { return m_entityStateMachine; }
        public CharacterDirection GetCharacterDirection() { return m_characterDirection; }
        public string GetCachedCharacterNameValue() { return m_cachedCharacterName.m_cachedValue; }
        public NetworkHandler GetNetworkHandler() { return m_networkHandler; }
        /// <summary>
        /// Lookup is retried on each call while the field is still null, so callers made after the
        /// master exists get the handler even if Awake missed it.
        /// </summary>
        public CustomDataHandler GetCustomDataHandler() { CacheCustomDatahandler(); return m_customDataHandler; }
        public BonusStatHandler GetBonusStatHandler() { CacheBonusStatHandler(); return m_bonusStatHandler; }
        public bool IsServerDoppelganger() { return GetNetworkHandler().IsServerDoppelganger(); }
        public bool IsInit() { return m_init; }
        /// <summary>
        /// Subclasses can override this, and DoppelgangerHandler does so before calling through to
        /// it.
        /// </summary>
        public virtual void Init()
        {
            bool success = true;

            // On instances without authority the UI step is skipped, so Init always succeeds
            // there.
            if (IsAuthority())
            {
                if (InitUI() == false)
                    success = false;
            }

            // Update stays inert while this is false, so a failed InitUI keeps OnFirstUpdate and
            // InternalUpdate from ever running.
            m_init = success;
        }

        protected virtual void Awake()
        {
            // GetComponentInChildren searches this GameObject and its children and yields null
            // when nothing matches; any getter below can therefore return null.
            m_characterBody = GetComponentInChildren<CharacterBody>();
            m_characterMotor = GetComponentInChildren<CharacterMotor>();
            m_inputBank = GetComponentInChildren<InputBankTest>();
            m_characterModelSwap = GetComponentInChildren<CharacterModelSwapBase>();
            m_entityStateMachine = GetComponentInChildren<EntityStateMachine>();
            m_characterDirection = GetComponentInChildren<CharacterDirection>();
            m_cachedCharacterName = GetComponentInChildren<CachedCharacterName>();
            m_networkHandler = GetComponentInChildren<NetworkHandler>();
            // Unlike the lookups above, this searches only this GameObject.
            m_networkIdentity = GetComponent<UnityEngine.Networking.NetworkIdentity>();
            // The master may not be assigned yet at Awake, which is why these two caches are
            // filled again from the getters.
            CacheCustomDatahandler();
            CacheBonusStatHandler();
        }

        private void CacheCustomDatahandler()
        {
            if (m_customDataHandler != null)
                return;

            if (m_characterBody == null)
                return;

            if (m_characterBody.master == null)
                return;

            m_customDataHandler = m_characterBody.master.GetComponent<CustomDataHandler>();
        }

        private void CacheBonusStatHandler()
        {
            if (m_bonusStatHandler != null)
                return;

            if (m_characterBody == null)
                return;

            if (m_characterBody.master == null)
                return;

            m_bonusStatHandler = m_characterBody.master.GetComponent<BonusStatHandler>();
        }

        protected NetworkUser GetAndCacheNetworkUser()
        {
            // A null field causes a fresh scan, so the search repeats on each call until a local
            // user is found.
            if (m_networkUser == null)
            {
                var networkUsers = NetworkUser.readOnlyInstancesList;

                // The loop does not stop at the first match, so when several users are local the
                // last one in the list is kept.
                for (int i = 0; i < networkUsers.Count; i++)
                {
                    var networkUser = networkUsers[i];

                    if (networkUser.isLocalPlayer)
                    {
                        m_networkUser = networkUser;

                        MainPlugin.DebugWarning("NetworkUser Found!");
                    }
                }
            }

            return m_networkUser;
        }

        protected Player GetPlayerInput()
        {
            // The second call returns the now cached user without scanning again.
            if (GetAndCacheNetworkUser() != null)
            {
                return GetAndCacheNetworkUser().inputPlayer;
            }
            else
                return null;
        }

        private void Update()
        {
            if (IsInit())
            {
                if (!m_triggeredFirstUpdate)
                {
                    // The flag is set before the call so OnFirstUpdate runs at most once, only on
                    // the first frame after init.
                    m_triggeredFirstUpdate = true;
                    OnFirstUpdate();
                }

                InternalUpdate();
            }
        }

        protected virtual void OnFirstUpdate()
        {

        }

        protected virtual void InternalUpdate()
        {

        }

        protected virtual bool InitUI()
        {
            return true;
        }

        public bool CanBeStunned()
        {
            // States that are not CharacterModSkillState always count as stunnable; a skill state
            // blocks stuns only when its m_canBeStunned is false.
            var skillState = GetEntityStateMachine().state as CharacterModSkillState;

            if (skillState != null)
            {             
                if (!skillState.m_canBeStunned)
                    return false;
            }

            return true;
        }

        public void StunSelf(float duration)
        {
            var stunState = new BetterStunState();
            stunState.stunDuration = duration;
            // SetState puts the new stun state in place of whatever state the machine currently
            // runs.
            GetEntityStateMachine().SetState(stunState);
        }

        public bool IsStunned()
        {
            return GetEntityStateMachine().state is BetterStunState;
        }

        public bool IsInTransformingCutscene()
        {
            return GetEntityStateMachine().state is TransformationCutsceneState;
        }

        public bool IsInMainState()
        {
            return GetEntityStateMachine().state is CharacterMainState;
        }

        public bool HasSkill(string skillNameToFind)
        {
            // GetComponents looks only on this GameObject, not children, and the first skill whose
            // skillName matches exactly returns true.
            var genericSkills = GetComponents<GenericSkill>();

            foreach (var genericSkill in genericSkills)
            {
                if (genericSkill.skillDef.skillName == skillNameToFind)
                    return true;
            }

            return false;
        }
    }
}
