/*
 * Coordinates a duo skill between two players through a static list of every live handler, which
 * Awake adds to, OnDestroy removes from, and the stage-start hook resets. AttemptDuoSkill either
 * accepts a partner's pending request or puts this character into a DuoRequestSkill state listing
 * its eligible partners. Accepting only marks this handler and remembers the requester. When the
 * leader's duo state starts, ActivateDuoSkill sends the skill's name, and InternalUpdate on the
 * accepting side waits for its partner's deferred name before joining as follower. The stage use
 * is spent on request and again on activation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NS_ZenbeVex
{
    // The duo skill of two players whose characters share a registration in DuoSkillManager, once per stage:
    // the ultimate key requests it, the partner accepts with the same key, and both enter their duo state
    public class DuoSkillHandler : CharacterModComponent
    {
        /// <summary>
        /// Partner searches scan this list, so a handler counts as a possible partner from Awake
        /// until OnDestroy.
        /// </summary>
        private static List<DuoSkillHandler> s_instances = new List<DuoSkillHandler>();

        /// <summary>
        /// Set through the network handler when this player accepts. CanAcceptDuoSkill checks it so
        /// a second acceptance is refused, and InternalUpdate checks it before joining.
        /// </summary>
        public bool m_duoSkillAccepted = false;

        /// <summary>
        /// True at creation and after each stage start; a request or an activation sets it false.
        /// </summary>
        private bool m_canUseDuoSkillForStage = true;

        // The duo skill the leader of this duo is playing, for the follower to join
        private string m_deferredDuoSkillName = null;

        // The partner whose request this character accepted: it joins once that partner plays its duo skill
        private DuoSkillHandler m_acceptedPartner = null;

        public static void OnStageStarted_Hook()
        {
            foreach (DuoSkillHandler duoSkillHandler in s_instances)
            {
                // Each instance is reset locally with no network send, since the hook reaches
                // every handler in the list.
                duoSkillHandler.SetCanUseDuoSkillForStage(true, false);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            s_instances.Add(this);
        }

        private void OnDestroy()
        {
            s_instances.Remove(this);
        }

        protected override bool InitUI()
        {
            // Succeeds only when the HUD has a UI_DuoSkill element and that element's Init accepts
            // this handler.
            if (UIManager.Get().FindHUDUIElement("UI_DuoSkill") is UI_DuoSkill duoSkillUI && duoSkillUI.Init(this))
            {
                return true;
            }

            return false;
        }

        public void SetCanUseDuoSkillForStage(bool value, bool sendOverNetwork)
        {
            m_canUseDuoSkillForStage = value;

            // The local value is always set; the command goes out only when asked and a network
            // handler exists.
            if (sendOverNetwork && GetNetworkHandler() != null)
            {
                GetNetworkHandler().CmdSetCanUseDuoSkillForStageNetworked(value);
            }
        }

        public void SetDeferredDuoSkill(string duoSkillName)
        {
            m_deferredDuoSkillName = duoSkillName;
        }

        private bool IsAlivePlayer()
        {
            // True only when a body exists, is player-controlled and is alive.
            return GetCharacterBody() != null && GetCharacterBody().isPlayerControlled && GetCharacterBody().healthComponent.alive;
        }

        // The other players' handlers whose character shares a duo skill with this one
        private List<DuoSkillHandler> GetPotentialPartners()
        {
            List<DuoSkillRegistration> registrations = DuoSkillManager.FindDuoSkillRegistrationByCharacterName(GetCachedCharacterNameValue());
            // A partner is any other live player handler whose character appears in one of this
            // character's registrations. For example, with the pack's Zenbe and Vex registration,
            // a Zenbe player finds another player's Vex.
            return s_instances.Where(other => other != this && other.IsAlivePlayer() &&
                registrations.Any(registration => registration.HasCharacter(other.GetCachedCharacterNameValue()))).ToList();
        }

        public List<DuoSkillRegistration> GetPotentialDuoSkills()
        {
            List<DuoSkillHandler> partners = GetPotentialPartners();
            // Keeps only the registrations of this character that contain at least one current
            // partner's character.
            return DuoSkillManager.FindDuoSkillRegistrationByCharacterName(GetCachedCharacterNameValue())
                .Where(registration => partners.Any(other => registration.HasCharacter(other.GetCachedCharacterNameValue()))).ToList();
        }

        public bool CanAttemptDuoSkill()
        {
            // Requesting needs an unspent stage use, a living player body and the main state.
            return m_canUseDuoSkillForStage && IsAlivePlayer() && IsInMainState();
        }

        // A partner is requesting a duo skill with this character
        public bool CanAcceptDuoSkill()
        {
            // Accepting needs a partner that is requesting right now, plus this handler's own
            // conditions.
            return FindRequestingPartner() != null && !m_duoSkillAccepted && m_canUseDuoSkillForStage && IsInMainState();
        }

        /// <summary>
        /// Finds the first partner in DuoRequestSkill whose request either lists this handler or
        /// carries no list.
        /// </summary>
        private DuoSkillHandler FindRequestingPartner()
        {
            // A remote copy's request state doesn't carry the partners it asked
            return GetPotentialPartners().FirstOrDefault(other => other.GetEntityStateMachine().state is DuoRequestSkill request &&
                (request.m_otherDuoSkillHandlers == null || request.m_otherDuoSkillHandlers.Contains(this)));
        }

        public void AttemptDuoSkill()
        {
            // Acceptance takes priority: pressing the key while a partner is requesting accepts
            // that request instead of starting a new one, and does not spend the stage use here.
            if (CanAcceptDuoSkill())
            {
                m_acceptedPartner = FindRequestingPartner();
                GetNetworkHandler().SetDuoSkillAcceptedNetworked(true);
                return;
            }

            List<DuoSkillHandler> partners = GetPotentialPartners();
            // With no partner nothing happens, and the stage use is kept.
            if (partners.Count == 0)
            {
                return;
            }

            // The use is spent and shared over the network before the request state starts, so the
            // key cannot request twice in one stage.
            SetCanUseDuoSkillForStage(false, true);

            DuoRequestSkill requestSkill = new DuoRequestSkill();
            requestSkill.m_otherDuoSkillHandlers = partners;
            // The first partner found is preselected for the request.
            requestSkill.m_selectedOtherDuoSkillHandler = partners[0];
            GetEntityStateMachine().SetState(requestSkill);
        }

        public void ActivateDuoSkill(bool isLeader, DuoSkillHandler other)
        {
            string characterName = GetCachedCharacterNameValue();
            string otherCharacterName = other.GetCachedCharacterNameValue();
            // Picks the first of this character's registrations that includes the partner's
            // character.
            DuoSkillRegistration registration = DuoSkillManager.FindDuoSkillRegistrationByCharacterName(characterName)
                .FirstOrDefault(x => x.HasCharacter(otherCharacterName));
            if (registration.DuoSkillElements == null)
            {
                return;
            }

            // The element for this character gives the state class; with the pack's registration,
            // Zenbe gets ZenbeDuoKamehameha and Vex gets VexDuoGalickGun.
            DuoSkillElement element = registration.DuoSkillElements.First(x => x.CharacterName == characterName);
            // The registered type must derive from BaseDuoSkill and have a parameterless
            // constructor for this cast and creation to work.
            BaseDuoSkill duoSkillState = (BaseDuoSkill)Activator.CreateInstance(element.DuoSkillClassType);
            duoSkillState.m_isLeader = isLeader;
            duoSkillState.m_selectedOtherDuoSkillHandler = other;
            duoSkillState.m_otherDuoSkillHandlers = new List<DuoSkillHandler> { other };

            SetCanUseDuoSkillForStage(false, true);
            GetEntityStateMachine().SetState(duoSkillState);

            // Only the leader sends the skill name; the follower learns of it as its partner's
            // deferred name.
            if (isLeader)
            {
                GetNetworkHandler().SetDuoSkillDataNetworked(registration.DuoSkillName);
            }
        }

        protected override void InternalUpdate()
        {
            // Only the authority instance runs the duo logic, so joins are not triggered twice.
            if (!IsAuthority())
            {
                return;
            }

            // A deferred name is dropped once this handler is out of any duo state, so a stale
            // name cannot pull a follower into the duo later.
            if (m_deferredDuoSkillName != null && !(GetEntityStateMachine().state is BaseDuoSkill))
            {
                m_deferredDuoSkillName = null;
            }

            // The follower joins once its leader plays the duo skill it accepted (the name it sent over the network)
            if (m_duoSkillAccepted && m_acceptedPartner != null && m_acceptedPartner.m_deferredDuoSkillName != null && !(GetEntityStateMachine().state is BaseDuoSkill))
            {
                DuoSkillHandler leader = m_acceptedPartner;
                // The partner is cleared before activating, so the follower joins only once per
                // acceptance.
                m_acceptedPartner = null;
                ActivateDuoSkill(false, leader);
            }
        }
    }
}
