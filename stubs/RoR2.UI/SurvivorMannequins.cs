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

namespace RoR2.SurvivorMannequins
{
    public partial class SurvivorMannequinDioramaController : global::UnityEngine.MonoBehaviour
    {
        private void OnEnable() => On.RoR2.SurvivorMannequins.SurvivorMannequinDioramaController.OnEnable_Chain((s) => s.OnEnableBody())(this);
        private void OnEnableBody() { }
    }
    public partial class SurvivorMannequinSlotController : global::UnityEngine.MonoBehaviour
    {
    }
}
