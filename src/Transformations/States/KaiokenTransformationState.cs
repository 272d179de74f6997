/*
 * Serves as the base for the Kaioken tiers. Its Init marks the state as a Kaioken, gives it the
 * Kaioken start sound and zeroes ki drain, and each tier calls this Init first and then writes its
 * own values. Four getters expose the Kaioken-only fields, and the base mastery count is returned
 * as stored, without config scaling.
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
	public abstract class KaiokenTransformationState : TransformationState
	{
		public override void InitTransformation()
		{
			m_transformationType = ETransformationType.KAIOKEN;
			m_startSoundID = BaseSounds.aura_kaioken_start;
			m_kiDrain = 0f;
		}

		public float GetSkinColourRedIntensity() { return m_skinColourRedIntensity; }
		public float GetStrainPerSecond() { return m_strainPerSecond; }
		public float GetBonusKiRegenPerSecond() { return m_bonusKiRegenPerSecond; }
		public int GetBaseMasteryLevelsToUnlock() { return m_baseMasteryLevelsToUnlock; }

		protected float m_skinColourRedIntensity;

		protected float m_strainPerSecond;

		protected float m_bonusKiRegenPerSecond;

		protected int m_baseMasteryLevelsToUnlock;
	}
}
