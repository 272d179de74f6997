/*
 * Spawn state that gives hidden invincibility on the server, plays the transmission sound, and
 * stops any fall. On the authority it switches to the main state after duration seconds (1.5 by
 * default); the buff is removed on exit.
 */
using EntityStates;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace NS_ZenbeVex
{
	public class CharacterModSpawnState : CharacterModSkillState
	{
		public static float duration = 1.5f;

		public override void OnEnter()
		{
			base.OnEnter();

			// Makes it so we dont get hit.
			if (NetworkServer.active)
			{
				base.characterBody.AddBuff(RoR2Content.Buffs.HiddenInvincibility.buffIndex);
			}

			MainPlugin.PlaySoundEvent(base.characterBody.gameObject, BaseSounds.transmission, 100);
		}

		public override void OnExit()
		{
			base.OnExit();
			if (NetworkServer.active)
			{
				base.characterBody.RemoveBuff(RoR2Content.Buffs.HiddenInvincibility.buffIndex);
			}
		}

		public override void FixedUpdate()
		{
			base.FixedUpdate();
			// Only downward speed is cleared, so the body hangs in place but can still rise.
			if (base.characterMotor && base.characterMotor.velocity.y < 0f)
			{
				base.characterMotor.velocity.y = 0f;
			}
			if (base.fixedAge >= duration && base.isAuthority)
			{
				this.outer.SetNextStateToMain();
				return;
			}
		}

		public override InterruptPriority GetMinimumInterruptPriority()
		{
			return InterruptPriority.Death;
		}
	}
}
