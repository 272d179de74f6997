/*
 * On Awake, sets the private currentSkinIndex backing field of the ModelSkinController on the same
 * object to -1 using reflection. It does nothing if the controller or the field is missing.
 */
namespace NS_ZenbeVex;

using System.Reflection;
using RoR2;
using UnityEngine;

public class KingSkinIndexReset : MonoBehaviour {

	private void Awake() {
		ModelSkinController modelSkinController = GetComponent<ModelSkinController>();
		if (modelSkinController == null) {
			return;
		}

		FieldInfo field = typeof(ModelSkinController).GetField("<currentSkinIndex>k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance);
		if (field != null) {
			field.SetValue(modelSkinController, -1);
		}
	}
}
