// SKELETON: declarations only, to be given their behaviour
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;
using UnityEngine.AddressableAssets;
using RoR2;
using RoR2.Skills;
using RoR2.Navigation;
using RoR2.UI;
using RoR2.CharacterAI;
using EntityStates;
using BepInEx.Configuration;
using KinematicCharacterController;
using Rewired;
using Mono.Cecil.Cil;
using Object = UnityEngine.Object;

namespace RoR2.Skills
{
    public static partial class SkillCatalog
    {
        public static int FindSkillIndexByName(string skillName) { throw new System.NotImplementedException(); }
        public static SkillDef GetSkillDef(int skillDefIndex) { throw new System.NotImplementedException(); }
    }
}
