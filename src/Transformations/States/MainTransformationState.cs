/*
 * Serves as the base for main transformations. Init marks the type as MAIN and sets the
 * transformation start sound, and field initializers supply defaults that each form overwrites.
 * The class turns a form's mastery count into a config-scaled requirement and builds a skill ID
 * from the form's name. It also feeds mastery exp into RuntimeValues after the bazaar, multiplayer
 * and cost adjustments, and it adds armor and regen stats to the base bundle.
 */
using BepInEx;
using HG;
using KinematicCharacterController;
using On;
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace NS_ZenbeVex
{
	public abstract class MainTransformationState : TransformationState
	{
		public override void InitTransformation()
		{
			// Ki drain is not touched here, so each main form shown assigns its own.
			m_transformationType = ETransformationType.MAIN;
			m_startSoundID = BaseSounds.transformation;
		}

		public EHairIndex GetHairIndex() { return m_hairIndex; }
		public Material GetSSJHairMaterialOverride() { return m_ssjhairMaterialOverride; }
		public Material GetEyeMaterial() { return m_eyeMaterial; }
		public Material GetMasteredHairMaterialOverride() { return m_masteredHairMaterialOverride; }
		public Color GetTextColor() { return m_textColor; }
		public Color GetKiChargeColor() { return m_kiChargeColor; }
		/// <summary>
		/// Mathf.RoundToInt rounds halves to even: 36 with a multiplier of 1.5 gives 54, while 25
		/// with 0.5 gives 12.5, which rounds to 12.
		/// </summary>
		public int GetTotalMasteryLevelsToUnlock() { return Mathf.RoundToInt(m_totalMasteryLevelsToUnlock * MainPlugin.Config_TransformationTotalMasteryUnlockMult.Value); }
		public float GetStrainMult() { return m_strainMult; }
		public float GetArmorPercentBonus() { return m_armorPercentBonus; }
		public float GetHealthRegenPercentBonus() { return m_healthRegenPercentBonus; }
		
		public bool IsUltraInstinct() { return m_isUltraInstinct; }
		public bool HasCutscene() { return m_hasCutscene; }
		public GameObject GetCutsceneStartAura() { return m_cutsceneStartAura; }
		public uint GetCutsceneStartSoundID() { return m_cutsceneStartSoundID; }

		public float GetChestScale() { return m_chestScale; }
		public float GetArmScale() { return m_armScale; }
		public float GetLegScale() { return m_legScale; }
		public float GetCameraScale() { return m_cameraScale; }
		public float GetVerticalCameraOffset() { return m_verticalCameraOffset; }
		public float GetExpCostMult() { return m_expCostMult; }

		public string GetCharacterModelOverrideName() { return m_characterModelOverrideName; }

		public string GetUniqueSkillNameID()
		{
			string retString = GetName();
			// Only space characters are removed, so a name of "Super Saiyan 2" becomes
			// "SuperSaiyan2" and then "TSuperSaiyan2".
			retString = retString.Replace(" ", "");
			retString = "T" + retString;
			// A base form maps to "None" whatever its name is.
			if (IsBaseForm())
			{
				retString = "None";
			}
			return retString;
		}

		public void AddExpToRuntimeValues(float expVal)
		{
			//Do not gain mastery when in a Bazaar Between Time. Option to disable this.
			if (MainPlugin.IsInStage("bazaar") && !MainPlugin.Config_MasteryExpGainInBazaar.Value)
			{
				return;
			}

			//Scale mastery exp down for each extra player in multiplayer. Option to enable this.
			if (RoR2Application.isInMultiPlayer && MainPlugin.Config_EnableScaledMasteryExpGainInMulti.Value && Run.instance != null)
			{
				float scalingDownPerPlayer = 0.8f;
				// Each player beyond the first multiplies the exp by 0.8, so with 3 players, 100
				// exp becomes 64.
				expVal *= (float)System.Math.Pow(scalingDownPerPlayer, PlayerCharacterMasterController.instances.Count - 1);
			}
			// Exp is divided by the form's cost multiplier before the global config multiplier, so
			// 64 exp at a cost of 4 with a config value of 1 adds 16.
			RuntimeValues.AddCurrentExp(expVal * (1.0f / GetExpCostMult()) * MainPlugin.Config_TransformationMasteryExpGainMult.Value);
		}

		// Armor and regen start at 0, with the multiplication being applied afterwards.
		public override BonusStatBundle GenerateBonusStateBundle()
		{
			// Armor and regen are appended after whatever stats the base bundle already holds.
			BonusStatBundle bonusStatBundle = base.GenerateBonusStateBundle();
			//Armor
			BonusStat bStat = new BonusStat("armor", 0, ScalePercentBonus(GetArmorPercentBonus()));
			bonusStatBundle.AddBonusStat(bStat);
			//Health Regen
			bStat = new BonusStat("regen", 0, ScalePercentBonus(GetHealthRegenPercentBonus()));
			bonusStatBundle.AddBonusStat(bStat);
			return bonusStatBundle;
		}

		/// <summary>
		/// These defaults apply to any form that leaves a field unset, such as a strain and exp
		/// cost of 1, yellow hair, black eyes, white colors, and body and camera scales of 1.
		/// </summary>
		protected float m_strainMult = 1.0f;

		protected EHairIndex m_hairIndex;
		protected Material m_ssjhairMaterialOverride = BaseAssets.SSJ_Yellow;
		protected Material m_eyeMaterial = BaseAssets.Eye_Black;
		protected Material m_masteredHairMaterialOverride;
		protected Color m_textColor = Color.white;
		protected Color m_kiChargeColor = Color.white;
		protected int m_totalMasteryLevelsToUnlock;
		
		protected bool m_isUltraInstinct;
		protected bool m_hasCutscene = false;
		protected GameObject m_cutsceneStartAura;
		protected uint m_cutsceneStartSoundID;
		protected float m_chestScale = 1f;
		protected float m_armScale = 1f;
		protected float m_legScale = 1f;
		protected float m_cameraScale = 1f;
		protected float m_armorPercentBonus;
		protected float m_healthRegenPercentBonus;
		protected float m_verticalCameraOffset;
		protected float m_expCostMult = 1.0f;

		protected string m_characterModelOverrideName = "";
	}
}
