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

namespace RoR2.Networking
{
    public partial class NetworkManagerSystem : global::UnityEngine.Networking.NetworkManager
    {
        public void OnClientConnect(global::UnityEngine.Networking.NetworkConnection conn) => On.RoR2.Networking.NetworkManagerSystem.OnClientConnect_Chain((s, conn) => s.OnClientConnectBody(conn))(this, conn);
        private void OnClientConnectBody(global::UnityEngine.Networking.NetworkConnection conn) { }
        public void OnClientSceneChanged(global::UnityEngine.Networking.NetworkConnection conn) => On.RoR2.Networking.NetworkManagerSystem.OnClientSceneChanged_Chain((s, conn) => s.OnClientSceneChangedBody(conn))(this, conn);
        private void OnClientSceneChangedBody(global::UnityEngine.Networking.NetworkConnection conn) { }
    }
}
