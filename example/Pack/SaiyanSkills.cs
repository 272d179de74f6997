// The pack's skill states, on the framework's abstract skill classes.
using NS_ZenbeVex;
using UnityEngine;

namespace Example.Pack
{
    // Primary: a three-hit combo that chains while the key is held
    public class SaiyanMelee : MeleeStrikeSkill
    {
        protected override void InitMeleeAttackData()
        {
            m_meleeAttacks = new[]
            {
                new MeleeAttackData(ConstructMeleeAttackAnimStateName(1), ConstructMeleeAttackAnimName(1), 0, BaseSounds.primary_swing_0, 0, 0.4f, 0.1f, false),
                new MeleeAttackData(ConstructMeleeAttackAnimStateName(2), ConstructMeleeAttackAnimName(2), 0, BaseSounds.primary_swing_1, 1, 0.4f, 0.1f, true),
                new MeleeAttackData(ConstructMeleeAttackAnimStateName(3), ConstructMeleeAttackAnimName(3), 0, BaseSounds.primary_swing_2, 0, 0.5f, 0.1f, false)
            };
        }

        protected override void LockHipPosition()
        {
            GetCharacterModelSwap().SetLockHipPosition(true);
        }

        protected override uint GetSwingVoiceSoundID(int voiceIdx)
        {
            return voiceIdx == 0 ? BaseSounds.prepare_move_0 : BaseSounds.prepare_move_1;
        }

        protected override string ConstructMeleeAttackAnimName(int num)
        {
            return "Melee_" + num + "_Anim";
        }

        public override void OnExit()
        {
            GetCharacterModelSwap().ResetLockHipPosition();
            base.OnExit();
        }
    }

    // Secondary: a ki beam that charges while the key is held and fires on release
    public class SaiyanBeam : BaseBeamChargeSkillState
    {
        protected override void InitSkillValues()
        {
            m_beamChargeValues.beamMinChargeTime = 0.5f;
            m_beamChargeValues.chargeFX = BaseAssets.KiChargeFX;
            m_beamFireValuesToSend.beamFX = BaseAssets.FinalKamehamehaFX;
            m_beamFireValuesToSend.beamBaseDamageMult = 6.0f;
            m_beamFireValuesToSend.beamDamageChargeAddMult = 3.0f;
        }

        protected override bool ChildCanFireBeam()
        {
            return !inputBank.skill2.down;
        }
    }

    // The unique skill of Super Saiyan, on the ultimate key: a bigger beam
    public class SaiyanSuperBeam : SaiyanBeam
    {
        protected override void InitSkillValues()
        {
            base.InitSkillValues();
            m_beamFireValuesToSend.beamBaseDamageMult = 15.0f;
            m_beamFireValuesToSend.beamBaseRadius = 2.0f;
        }

        protected override bool ChildCanFireBeam()
        {
            return !Input.GetKey(MainPlugin.Config_UniqueSkillKey.Value);
        }
    }

    // The two halves of the pack's duo skill
    public class ZenbeDuoKamehameha : DuoFinalKamehamehaSkill
    {
    }

    public class VexDuoGalickGun : DuoGalickGunSkill
    {
    }
}
