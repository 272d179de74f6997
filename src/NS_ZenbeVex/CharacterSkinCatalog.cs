/*
 * Builds selectable skins from child objects already present in a character's model. Install finds
 * children named Skin_0, Skin_1, and so on under a host, and makes one SkinDef per child that
 * turns on only that child. It gives the same SkinDef array to ModelSkinControllers on both the
 * model root and the body. Display names are stored as language tokens in a static list and
 * written again on every language change. Icons that could not be built while LoadoutAPI was not
 * loaded are queued and filled in later by AssignIcons.
 */
namespace NS_ZenbeVex;

using System.Collections.Generic;
using EntityStates;
using R2API;
using RoR2;
using UnityEngine;

public static class CharacterSkinCatalog {

	public struct CharacterSkinDefinition {

		public string DisplayName;
		public Color Color;

		public CharacterSkinDefinition(string displayName, Color color) {
			DisplayName = displayName;
			Color = color;
		}
	}

	private struct PendingIcon {

		public SkinDef Skin;
		public Color Color;
	}

	private struct SkinToken {

		public string Token;
		public string Value;
	}

	private static readonly List<SkinToken> s_tokens = new List<SkinToken>();
	private static readonly List<PendingIcon> s_pendingIcons = new List<PendingIcon>();
	/// <summary>
	/// Keeps EnsureLanguageHook from subscribing the language handler more than once.
	/// </summary>
	private static bool s_languageHooked = false;

	public static void EnsureLanguageHook() {
		if (s_languageHooked) {
			return;
		}
		s_languageHooked = true;
		Language.onCurrentLanguageChanged += ApplyLanguageTokens;
		// Brings in tokens and icons that were registered before the hook existed.
		ApplyLanguageTokens();
		AssignIcons();
	}

	public static void AssignIcons() {
		if (!LoadoutAPI.Loaded) {
			return;
		}
		// The pending list is never trimmed. Skins whose icon is already set are skipped, so
		// repeated calls leave them unchanged.
		for (int i = 0; i < s_pendingIcons.Count; i++) {
			PendingIcon pending = s_pendingIcons[i];
			if (pending.Skin != null && pending.Skin.icon == null) {
				pending.Skin.icon = CreateIcon(pending.Color);
			}
		}
	}

	public static void ApplyLanguageTokens() {
		Language english = Language.english;
		Language current = Language.currentLanguage;
		// Every stored token is written again, so a call made after adding a token also reapplies
		// all the older ones.
		for (int i = 0; i < s_tokens.Count; i++) {
			SkinToken skinToken = s_tokens[i];
			if (english != null) {
				english.SetStringByToken(skinToken.Token, skinToken.Value);
			}
			// When the active language is not English, it gets the same text, so the display name
			// also resolves there.
			if (current != null && current != english) {
				current.SetStringByToken(skinToken.Token, skinToken.Value);
			}
		}
	}

	/// <summary>
	/// Returns silently when body, modelRoot or skinHost is null. It logs and returns when
	/// definitions is null or empty.
	/// </summary>
	public static void Install(GameObject body, GameObject modelRoot, Transform skinHost, string characterName, CharacterSkinDefinition[] definitions) {
		if (body == null) {
			return;
		}
		if (modelRoot == null) {
			return;
		}
		if (skinHost == null) {
			return;
		}
		if (definitions == null) {
			MainPlugin.DebugLog(string.Format("CharacterSkinCatalog: {0} registered no skins", characterName));
			return;
		}

		List<GameObject> skinObjects = new List<GameObject>();
		if (definitions.Length == 0) {
			MainPlugin.DebugLog(string.Format("CharacterSkinCatalog: {0} registered no skins", characterName));
			return;
		}
		for (int i = 0; i < definitions.Length; i++) {
			// For example, with i = 2 this looks for a child named "Skin_2".
			Transform skinRoot = skinHost.Find("Skin_" + i.ToString("n0"));
			if (skinRoot == null) {
				MainPlugin.DebugError(string.Format("CharacterSkinCatalog: {0} is missing Skin_{1} for \"{2}\"", characterName, i, definitions[i].DisplayName));
				// Stops at the first gap. With Skin_0, Skin_1 and Skin_3 present, only two skins
				// are built and the later definitions are ignored.
				break;
			}
			skinObjects.Add(skinRoot.gameObject);
		}
		if (skinObjects.Count == 0) {
			return;
		}

		EnsureLanguageHook();

		SkinDef[] personalSkins = new SkinDef[skinObjects.Count];
		// skinObjects.Count is never larger than definitions.Length, so definitions[i] matches the
		// child Skin_i.
		for (int i = 0; i < skinObjects.Count; i++) {
			personalSkins[i] = CreateSkinDef(modelRoot, skinObjects, i, characterName, definitions[i]);
		}

		// Both controllers get one shared array. The model root also gets KingSkinIndexReset, and
		// the body gets BodySkinCatalogProxy.
		AddController(modelRoot, personalSkins, false);
		AddController(body, personalSkins, true);
		MainPlugin.DebugLog(string.Format("CharacterSkinCatalog: registered {0} skins for {1}", personalSkins.Length, characterName));
	}

	/// <summary>
	/// Reuses an existing ModelSkinController if there is one and overwrites its skins. It also
	/// clears any prefab instantiation data.
	/// </summary>
	private static void AddController(GameObject host, SkinDef[] skins, bool catalogProxy) {
		ModelSkinController controller = host.GetComponent<ModelSkinController>();
		if (controller == null) {
			controller = host.AddComponent<ModelSkinController>();
		}
		controller.skins = skins;
		controller.prefabInstantiationDatas = new ModelSkinController.AsyncPrefabInstantiationData[0];
		controller.DelayLoadingAnimatorUntilMaterialsHaveCompleted = true;

		if (catalogProxy) {
			if (host.GetComponent<BodySkinCatalogProxy>() == null) {
				host.AddComponent<BodySkinCatalogProxy>();
			}
		}
		else if (host.GetComponent<KingSkinIndexReset>() == null) {
			host.AddComponent<KingSkinIndexReset>();
		}
	}

	private static SkinDef CreateSkinDef(GameObject modelRoot, List<GameObject> skinObjects, int skinIndex, string characterName, CharacterSkinDefinition definition) {
		// Every SkinDef lists all skin children, turning on the one at skinIndex and turning off
		// the rest, so applying any skin hides the others.
		SkinDefParams.GameObjectActivation[] activations = new SkinDefParams.GameObjectActivation[skinObjects.Count];
		for (int i = 0; i < skinObjects.Count; i++) {
			activations[i] = new SkinDefParams.GameObjectActivation() {
				gameObject = skinObjects[i],
				shouldActivate = i == skinIndex,
				spawnPrefabOnModelObject = false,
				localPosition = Vector3.zero,
				localRotation = Vector3.zero,
				localScale = Vector3.one
			};
		}

		SkinDefParams skinDefParams = ScriptableObject.CreateInstance<SkinDefParams>();
		skinDefParams.rendererInfos = new CharacterModel.RendererInfo[0];
		skinDefParams.gameObjectActivations = activations;
		skinDefParams.meshReplacements = new SkinDefParams.MeshReplacement[0];
		skinDefParams.projectileGhostReplacements = new SkinDefParams.ProjectileGhostReplacement[0];
		skinDefParams.minionSkinReplacements = new SkinDefParams.MinionSkinReplacement[0];
		skinDefParams.lightReplacements = new CharacterModel.LightInfo[0];

		// For example, characterName "Foo" with skinIndex 1 gives IXRAVEX_FOO_SKIN_1. The same
		// string is also used as the SkinDef's name.
		string token = string.Format("IXRAVEX_{0}_SKIN_{1}", characterName.ToUpperInvariant(), skinIndex);
		s_tokens.Add(new SkinToken() {
			Token = token,
			Value = definition.DisplayName
		});
		// Adding a token does not trigger a language change, so the token is applied at once so
		// that it resolves right away.
		ApplyLanguageTokens();

		SkinDef skin = ScriptableObject.CreateInstance<SkinDef>();
		skin.name = token;
		skin.nameToken = token;
		skin.icon = CreateIcon(definition.Color);
		// A null icon means LoadoutAPI was not loaded. The skin is then queued so that AssignIcons
		// can set the icon later.
		if (skin.icon == null) {
			s_pendingIcons.Add(new PendingIcon() {
				Skin = skin,
				Color = definition.Color
			});
		}
		skin.unlockableDef = null;
		skin.rootObject = modelRoot;
		skin.baseSkins = new SkinDef[0];
		skin.skinDefParams = skinDefParams;
		return skin;
	}

	private static Sprite CreateIcon(Color color) {
		if (!LoadoutAPI.Loaded) {
			return null;
		}
		// The given color fills two of the icon's four color slots; white and black fill the other
		// two.
		return LoadoutAPI.CreateSkinIcon(color, Color.white, color, Color.black);
	}
}
