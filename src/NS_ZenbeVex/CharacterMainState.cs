/*
 * Main character state for this mod. Only on the authority, it initializes the NetworkHandler,
 * adds a base camera override, and each frame sends its inputs to MainPlugin's shared input
 * routine. On exit, any instance resets the camera.
 */
namespace NS_ZenbeVex;

using UnityEngine;
using EntityStates;
using RoR2;
using RoR2.Skills;
using UnityEngine.Networking;

public class CharacterMainState : GenericCharacterMain {
	private CameraHandler m_cameraHandler;
	public override void OnEnter() {
		base.OnEnter();

		// This lookup runs before the authority check so that OnExit can reset the camera on every
		// instance.
		this.m_cameraHandler = base.gameObject.GetComponentInChildren<CameraHandler>();

		if (!isAuthority)
			return;

		base.GetComponent<NetworkHandler>().Init();

		this.m_cameraHandler.TryAddBaseCameraOverride();
	}

	public override void Update() {
		base.Update();

		if (!isAuthority)
			return;

		MainPlugin.MainStatePerformInputs_Hack(
			base.inputBank,
			base.skillLocator,
			this.outer,
			base.isAuthority,
			true,
			true,
			true,
			true,
			true);
	}

	public override void OnExit() {
		base.OnExit();

		this.m_cameraHandler.ResetCameraPosition();
	}
}
