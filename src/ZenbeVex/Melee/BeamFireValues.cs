/*
 * Gathers every setting a beam fire state needs into one value type. BaseBeamChargeSkillState
 * fills it during charging and hands it to BaseBeamFireSkillState through InitBeamFireValues.
 * InitDefaults gives the baseline that a subclass's InitSkillValues then overwrites field by
 * field.
 */
namespace NS_ZenbeVex
{
    using EntityStates;
    using RoR2;
    using UnityEngine;
    using UnityEngine.Networking;
    using Xft;

    public struct BeamFireValues
    {
        public float beamDuration; // : 1.5f
        public float beamBaseRange; // : 60.0f
        public float beamRangePerCharge; // : 30.0f
        public float beamBaseRadius; // : 1.0f
        public float beamRadiusChargeAdd; // : 0.33f
        public float beamBaseDamageMult; // : 0.0f
        public float beamDamageChargeAddMult; // : 0.0f
        public float beamCoeff; // : 1.0f
        public int beamNumHitsPerSecond;
        public GameObject beamFX;
        public uint beamFireSoundID;
        public uint beamFireVoiceSoundID;
        public int beamFireVoiceSoundOdds;
        public string fireAnimationStateName; // = "Kamehameha_Skill_1"
        public int fireAnimationStateLayer; // = 1
        public EFireBeamLocation fireBeamLocation; // = EFireBeamLocation.LEFT_HAND;
        public Vector3 customFireBeamLocation;
        public Vector3 fireChestRotationOffset;
        public bool scaleBeamVisuals;
        public bool sendChargingCameraOffset;
        /// <summary>
        /// Written by the charge state on every authority frame. GotoFireBeamState writes it again
        /// just before handing off when sendChargingCameraOffset is true.
        /// </summary>
        public Vector3 chargingCameraOffset;
        public float extraDamageStat;
        public Vector3 forcedFireDirection;
        public bool rotateChestToFiringDirection; // : True
        public bool canMoveWhileFiring; // : False
        public bool canContinuousFire; // : False

        /// <summary>
        /// Assigns all fields except fireChestRotationOffset and chargingCameraOffset, which keep
        /// whatever they held. The defaults for beamNumHitsPerSecond (7), the two sound IDs (0) and
        /// the voice odds (100) appear only here, not in the trailing comments.
        /// </summary>
        public void InitDefaults()
        {
            this.beamDuration = 1.5f;
            this.beamBaseRange = 60.0f;
            this.beamRangePerCharge = 30.0f;
            this.beamBaseRadius = 1.0f;
            this.beamRadiusChargeAdd = 0.33f;
            this.beamBaseDamageMult = 0.0f;
            this.beamDamageChargeAddMult = 0.0f;
            this.beamCoeff = 1.0f;
            this.beamNumHitsPerSecond = 7;
            this.beamFX = null;
            this.beamFireSoundID = 0;
            this.beamFireVoiceSoundID = 0;
            this.beamFireVoiceSoundOdds = 100;
            this.fireAnimationStateName = "Kamehameha_Skill_1";
            this.fireAnimationStateLayer = 1;
            this.fireBeamLocation = EFireBeamLocation.LEFT_HAND;
            this.scaleBeamVisuals = true;
            this.sendChargingCameraOffset = false;
            this.extraDamageStat = 0.0f;
            this.customFireBeamLocation = Vector3.zero;
            this.forcedFireDirection = Vector3.zero;
            this.rotateChestToFiringDirection = true;
            this.canMoveWhileFiring = false;
            this.canContinuousFire = false;
        }
    }
}
