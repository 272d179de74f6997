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

namespace RoR2.UI.MainMenu
{
    public partial class BaseMainMenuScreen : global::UnityEngine.MonoBehaviour
    {
        public void OnEnter(global::RoR2.UI.MainMenu.MainMenuController mainMenuController) => On.RoR2.UI.MainMenu.BaseMainMenuScreen.OnEnter_Chain((s, mainMenuController) => s.OnEnterBody(mainMenuController))(this, mainMenuController);
        private void OnEnterBody(global::RoR2.UI.MainMenu.MainMenuController mainMenuController) { }
    }
    public partial class MainMenuController : global::UnityEngine.MonoBehaviour
    {
    }
}
