/*
 * Abstract base for paired skills that cannot be stunned and can only be interrupted by death. On
 * the authority it pins the body in place every frame and returns to the main state when the
 * partner handler is missing or its health component is dead.
 */
using System.Collections.Generic;
using EntityStates;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace NS_ZenbeVex
{
	public abstract class BaseDuoSkill : CharacterModSkillState
	{
		public bool m_enableEarlySafetyExits = true;
		public bool m_isLeader = false;

		public List<DuoSkillHandler> m_otherDuoSkillHandlers;
		public DuoSkillHandler m_selectedOtherDuoSkillHandler;

		public override void OnEnter()
		{
			base.OnEnter();
			m_canBeStunned = false;
		}

		public override void Update()
		{
			// Runs every rendered frame; turning off m_enableEarlySafetyExits skips only the
			// partner check, and velocity is still zeroed.
			base.Update();
			if (base.isAuthority)
			{
				if (m_enableEarlySafetyExits)
				{
					bool doEarlySafetyExit = false;

					if (m_selectedOtherDuoSkillHandler == null)
					{
						doEarlySafetyExit = true;
					}
					else
					{
						HealthComponent healthComp = m_selectedOtherDuoSkillHandler.GetComponent<HealthComponent>();
						if (!healthComp.alive)
						{
							doEarlySafetyExit = true;
						}
					}

					if (doEarlySafetyExit)
						outer.SetNextStateToMain();
				}

				characterMotor.velocity = Vector3.zero;
			}
		}

		public override void FixedUpdate()
		{
			base.FixedUpdate();
		}

		public override void OnExit()
		{
			base.OnExit();

			// Stops effects and right hand not spinning.
			GetComponent<NetworkHandler>().SetDuoSkillAcceptedNetworked(false);
		}

		public override InterruptPriority GetMinimumInterruptPriority()
		{
			return InterruptPriority.Death;
		}
	}
}
