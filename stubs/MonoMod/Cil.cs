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

namespace MonoMod.Cil
{
    public partial class ILContext
    {
    }
    public partial class ILCursor
    {
        public ILCursor() { }
        public ILCursor(MonoMod.Cil.ILContext a0) { }
        public int Index { get => default; set { } }
        public ILCursor GotoNext(MoveType moveType, params Func<Instruction, bool>[] predicates) { throw new System.NotImplementedException(); }
    }
    public enum MoveType : int { After = 1 }
}
