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

namespace RoR2.Artifacts
{
    public partial class DoppelgangerInvasionManager : global::UnityEngine.MonoBehaviour
    {
        public static void PerformInvasion(global::RoR2.Xoroshiro128Plus rng) => On.RoR2.Artifacts.DoppelgangerInvasionManager.PerformInvasion_Chain(rng => PerformInvasionBody(rng))(rng);
        private static void PerformInvasionBody(global::RoR2.Xoroshiro128Plus rng) { }
    }
}
