/*
 * Abstract networked character component. Subclasses map a transformation skill ID to a name and
 * may override the default modifier. Network serialization and deserialization pass straight
 * through to the base class.
 */
namespace NS_ZenbeVex;

using R2API;
using UnityEngine;
using EntityStates;
using UnityEngine.Networking;

public abstract class CharacterTransformationData : CharacterModComponent {

	public const string TRANSFORMATION_SKILL_NONE_STRING = "None";

	public abstract string GetTransformationSkillName(string transformationSkillNameID);

	public virtual TModifier GetTransformationModifier() {
		// Starts from the type's default value and calls Init on it before returning it.
		TModifier CurrentModifier = default;
		CurrentModifier.Init();

		return CurrentModifier;
	}

	protected CharacterTransformationData() {
	}

	private void UNetVersion() {
	}

	public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
		return base.OnSerialize(writer, forceAll);
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState) {
		base.OnDeserialize(reader, initialState);
	}
}
