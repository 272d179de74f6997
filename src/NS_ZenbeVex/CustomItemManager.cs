/*
 * Registers custom items and equipment with ItemAPI and keeps them in DynamicArrays owned by a
 * MonoBehaviour. Awake must run first, because it creates both arrays and hooks
 * EquipmentSlot.PerformEquipmentAction. When the game's own handling of an equipment use returns
 * false, the hook looks up a registered equipment by name token and lets that equipment's delegate
 * decide the result. Item update delegates are stored with each item and can be reached through
 * AccessRegisteredItems.
 */
namespace NS_ZenbeVex;
using R2API;
using R2API.Utils;
using RoR2;
using UnityEngine;

public class RegisteredItem {

	public delegate void OnCustomItemUpdate_DelegateDeclaration(CharacterBody characterBody, int itemCount);

	public readonly ItemDef itemDef;
	public OnCustomItemUpdate_DelegateDeclaration OnCustomItemUpdate_Delegate;

	public RegisteredItem(ItemDef _itemDef, OnCustomItemUpdate_DelegateDeclaration _OnCustomItemUpdate_Delegate) {
		this.itemDef = _itemDef;
		this.OnCustomItemUpdate_Delegate = _OnCustomItemUpdate_Delegate;
	}
}
public class RegisteredEquipment {
	/// <summary>
	/// Its return value becomes the result of the equipment action, but only when the game's own
	/// handling returned false.
	/// </summary>
	public delegate bool OnCustomEquipmentUse_DelegateDeclaration(EquipmentSlot self);

	public readonly EquipmentDef equipmentDef;
	public OnCustomEquipmentUse_DelegateDeclaration onCustomEquipmentUse_Delegate;

	public RegisteredEquipment(EquipmentDef _equipmentDef, OnCustomEquipmentUse_DelegateDeclaration onCustomEquipmentUseDelegate) {
		this.equipmentDef = _equipmentDef;
		this.onCustomEquipmentUse_Delegate = onCustomEquipmentUseDelegate;
	}
}

public class CustomItemManager : MonoBehaviour {

	private DynamicArray<RegisteredItem> m_registeredItems;
	private DynamicArray<RegisteredEquipment> m_registeredEquipments;
	private void Awake() {
		this.m_registeredItems = new DynamicArray<RegisteredItem>();
		this.m_registeredEquipments = new DynamicArray<RegisteredEquipment>();

		On.RoR2.EquipmentSlot.PerformEquipmentAction += EquipmentSlot_PerformEquipmentAction_Hook;
	}

	public void RegisterCustomItem(ItemDef newItemDef, RegisteredItem.OnCustomItemUpdate_DelegateDeclaration onCustomItemUpdate_Delegate) {
		RegisteredItem newRegisteredItem = new RegisteredItem(newItemDef, onCustomItemUpdate_Delegate);

		CustomItem newCustomItem = new CustomItem(newRegisteredItem.itemDef, new ItemDisplayRule[] { });

		// Uniqueness uses default equality. RegisteredItem has no Equals override, so this
		// compares references, and the wrapper built just above never matches a stored one.
		if (this.m_registeredItems.AddElementUnique(newRegisteredItem)) {
			ItemAPI.Add(newCustomItem);
			MainPlugin.DebugLog("RegisterCustomItem(); Item Added!");
		}
	}

	/// <summary>
	/// Returns a ref to the field, so a caller can read the array or replace the whole
	/// DynamicArray.
	/// </summary>
	public ref DynamicArray<RegisteredItem> AccessRegisteredItems() {
		return ref this.m_registeredItems;
	}

	private bool EquipmentSlot_PerformEquipmentAction_Hook(On.RoR2.EquipmentSlot.orig_PerformEquipmentAction orig, EquipmentSlot self, EquipmentDef equipmentDef) {
		// The game's handling runs first, so custom handlers only see uses that it did not accept.
		bool origInvoke = orig.Invoke(self, equipmentDef);
		if (origInvoke == false) {
			// Equipment is matched by nameToken, so equipment defs that share a token reach the
			// same handler.
			origInvoke = OnCustomEquipmentActivated(self, equipmentDef.nameToken);
		}

		return origInvoke;
	}

	public void RegisterCustomEquipment(EquipmentDef newEquipmentDef, RegisteredEquipment.OnCustomEquipmentUse_DelegateDeclaration onCustomEquipmentUseDelegate) {
		RegisteredEquipment newRegisteredItem = new RegisteredEquipment(newEquipmentDef, onCustomEquipmentUseDelegate);

		CustomEquipment newCustomEquipment = new CustomEquipment(newEquipmentDef, new ItemDisplayRule[] { });

		if (this.m_registeredEquipments.AddElementUnique(newRegisteredItem)) {
			ItemAPI.Add(newCustomEquipment);
			MainPlugin.DebugLog("RegisterCustomEquipment(); Equipment Added!");
		}
	}

	private bool OnCustomEquipmentActivated(EquipmentSlot self, string equipmentNameToken) {
		RegisteredEquipment[] registeredEquipmentArray = this.m_registeredEquipments.AccessArray();

		foreach (RegisteredEquipment registeredEquipment in registeredEquipmentArray) {
			// Entries with a null delegate are skipped and the search continues. The first match
			// that has a delegate decides the result, and if nothing matches the result is false.
			if (registeredEquipment.equipmentDef.nameToken == equipmentNameToken && registeredEquipment.onCustomEquipmentUse_Delegate != null) {
				return registeredEquipment.onCustomEquipmentUse_Delegate.Invoke(self);
			}
		}

		return false;
	}
}
