/*
 * Stun state that, only on the authoritative instance and only with a model animator present, has
 * the object's NetworkHandler play "Stun" and "UpperIdle" on entering and "Idle" on leaving. The
 * base StunState logic runs before each of these calls.
 */
namespace NS_ZenbeVex;

using EntityStates;
using UnityEngine;

public class BetterStunState : StunState {

	public override void OnEnter() {
		base.OnEnter();

		if (base.isAuthority && base.characterDirection != null && base.characterDirection.modelAnimator != null) {
			// The two calls differ in the int argument: 0 for "Stun" and 1 for "UpperIdle".
			outer.GetComponent<NetworkHandler>().PlayAnimationNetworked(
				base.characterDirection,
				"Stun",
				0.0f,
				0,
				false);

			outer.GetComponent<NetworkHandler>().PlayAnimationNetworked(
				base.characterDirection,
				"UpperIdle",
				0.0f,
				1,
				false);
		}
	}

	public override void OnExit() {
		base.OnExit();

		if (base.isAuthority && base.characterDirection != null && base.characterDirection.modelAnimator != null) {
			outer.GetComponent<NetworkHandler>().PlayAnimationNetworked(
				base.characterDirection,
				"Idle",
				0.0f,
				0,
				false);
		}
	}
}
