/*
 * Gives a character prefab its own item display rule set, built from display prefabs taken from
 * the Commando body. PopulateDisplays reads Commando's private named item and equipment rule
 * groups through reflection and caches each follower prefab under its lower-case name. LoadDisplay
 * finds prefabs in that cache by name. ItemDisplaySetup creates a new rule set with two equipment
 * groups, writes its private arrays through reflection and assigns it to the prefab's
 * CharacterModel.
 */
using RoR2;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace NS_ZenbeVex
{
	public class ItemDisplayManager
	{
		/// <summary>
		/// Keys are lower-case prefab names, so lookups ignore case; the cache is static and shared
		/// by every call.
		/// </summary>
		private static Dictionary<string, GameObject> itemDisplayPrefabs = new Dictionary<string, GameObject>();

		private static GameObject LoadDisplay(string name)
		{
			// Returns null when the name is missing or the cached prefab was destroyed, so a rule
			// built from it then has a null follower prefab.
			if (itemDisplayPrefabs.ContainsKey(name.ToLower()))
			{
				if (itemDisplayPrefabs[name.ToLower()])
				{
					return itemDisplayPrefabs[name.ToLower()];
				}
			}
			return null;
		}
		private static void PopulateDisplays()
		{
			var displayRules = LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponent<ModelLocator>().modelTransform.GetComponent<CharacterModel>().itemDisplayRuleSet;
			// These flags find the field whether it is public or not; the field is read by its
			// name.
			FieldInfo keyAssetRuleGroups = typeof(ItemDisplayRuleSet).GetField("namedItemRuleGroups", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
			FieldInfo keyAssetRuleGroups_Equip = typeof(ItemDisplayRuleSet).GetField("namedEquipmentRuleGroups", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);

			// The as cast gives null if the field value is not a NamedRuleGroup array.
			ItemDisplayRuleSet.NamedRuleGroup[] _namedItemRuleGroups = keyAssetRuleGroups.GetValue(displayRules) as ItemDisplayRuleSet.NamedRuleGroup[];
			ItemDisplayRuleSet.NamedRuleGroup[] _namedEquipmentRuleGroups = keyAssetRuleGroups_Equip.GetValue(displayRules) as ItemDisplayRuleSet.NamedRuleGroup[];

			foreach (ItemDisplayRuleSet.NamedRuleGroup namedRuleGroup in _namedItemRuleGroups)
			foreach (ItemDisplayRule rule in namedRuleGroup.displayRuleGroup.rules)
			{
				if (rule.followerPrefab == null)
					continue;
				// The first prefab seen for a name is kept, so later rules with the same name, and
				// later calls, do not replace it.
				if (!itemDisplayPrefabs.ContainsKey(rule.followerPrefab.name.ToLower()))
					itemDisplayPrefabs[rule.followerPrefab.name.ToLower()] = rule.followerPrefab;
			}
			foreach (ItemDisplayRuleSet.NamedRuleGroup namedRuleGroup in _namedEquipmentRuleGroups)
			foreach (ItemDisplayRule rule in namedRuleGroup.displayRuleGroup.rules)
			{
				if (rule.followerPrefab == null)
					continue;
				if (!itemDisplayPrefabs.ContainsKey(rule.followerPrefab.name.ToLower()))
					itemDisplayPrefabs[rule.followerPrefab.name.ToLower()] = rule.followerPrefab;
			}

		}
		public static void ItemDisplaySetup(GameObject characterPrefab)
		{
			// Runs on every call; after the first call, only prefab names not yet cached are
			// added.
			PopulateDisplays();

			ItemDisplayRuleSet itemDisplayRuleSetToUse = ScriptableObject.CreateInstance<RoR2.ItemDisplayRuleSet>();
			// Stays empty, so the new set has equipment groups only and no item groups.
			List<ItemDisplayRuleSet.NamedRuleGroup> _itemDisplayRuleSetToUse_namedItemRuleGroups = new List<ItemDisplayRuleSet.NamedRuleGroup>();
			List<ItemDisplayRuleSet.NamedRuleGroup> namedEquipmentRuleGroups = new List<ItemDisplayRuleSet.NamedRuleGroup>();

			//setup rulegroups
			{
				// Each group name selects the equipment whose display it defines; this one shows
				// the DisplayBugWings prefab.
				namedEquipmentRuleGroups.Add(new ItemDisplayRuleSet.NamedRuleGroup()
				{
					name = "Jetpack",
					displayRuleGroup = new DisplayRuleGroup
					{
						rules = new ItemDisplayRule[] {
							new ItemDisplayRule
							{
								// ParentedPrefab attaches the prefab to the model child named in
								// childName, offset by localPos, localAngles and localScale;
								// LimbFlags.None hides no limbs.
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab =LoadDisplay("DisplayBugWings"),
								childName = "Character1_Spine2",
								localPos = new Vector3(0f, 0f, 0f),
								localAngles = new Vector3(-52, 0f, 0f),
								localScale = new Vector3(0.2f, 0.2f, 0.2f),
								limbMask = LimbFlags.None
							}
						}
					}
				});
				namedEquipmentRuleGroups.Add(new ItemDisplayRuleSet.NamedRuleGroup()
				{
					name = "BFG",
					displayRuleGroup = new DisplayRuleGroup
					{
						rules = new ItemDisplayRule[] {
							new ItemDisplayRule
							{
								// Same pattern, placing the DisplayBFG prefab at the left shoulder
								// at a fifth of its scale.
								ruleType = ItemDisplayRuleType.ParentedPrefab,
								followerPrefab =LoadDisplay("DisplayBFG"),
								childName = "Character1_LeftShoulder",
								localPos = new Vector3(0f, 0f, 0f),
								localAngles = new Vector3(-24, 10f, -24),
								localScale = new Vector3(0.2f, 0.2f, 0.2f),
								limbMask = LimbFlags.None
							}
						}
					}
				});


				//write the rule groups with reflection
				BindingFlags _bfKeyAssetItemRuleGroups = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static;

				// The new instance has no arrays in these private fields yet, so both lists are
				// converted and written through reflection.
				ItemDisplayRuleSet.NamedRuleGroup[] _namedItemRuleGroups = _itemDisplayRuleSetToUse_namedItemRuleGroups.ToArray();
				typeof(ItemDisplayRuleSet).GetField("namedItemRuleGroups", _bfKeyAssetItemRuleGroups).SetValue(itemDisplayRuleSetToUse, _namedItemRuleGroups);


				ItemDisplayRuleSet.NamedRuleGroup[] _namedEquipmentRuleGroups = namedEquipmentRuleGroups.ToArray();
				typeof(ItemDisplayRuleSet).GetField("namedEquipmentRuleGroups", _bfKeyAssetItemRuleGroups).SetValue(itemDisplayRuleSetToUse, _namedEquipmentRuleGroups);

			}

			// Finds the CharacterModel among the children of modelBaseTransform and replaces its
			// existing rule set.
			characterPrefab.GetComponent<ModelLocator>().modelBaseTransform.GetComponentInChildren<CharacterModel>().itemDisplayRuleSet = itemDisplayRuleSetToUse;
		}
	}
}
