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

namespace RoR2
{
    public partial class CameraRigController : global::UnityEngine.MonoBehaviour
    {
        public Camera sceneCam;
        public static ReadOnlyCollection<CameraRigController> readOnlyInstancesList { get => default; set { } }
    }
    public partial class CharacterSpawnCard : global::RoR2.SpawnCard
    {
    }
    public static partial class Chat
    {
        public static void SendBroadcastChat(Chat.ChatMessageBase message) { }
        public abstract partial class ChatMessageBase
        {
        }
        public partial class SimpleChatMessage : global::RoR2.Chat.ChatMessageBase
        {
            public SimpleChatMessage() { }
            public string baseToken;
        }
    }
    public partial class Console : global::UnityEngine.MonoBehaviour
    {
        public static Console instance { get => default; set { } }
        public void SubmitCmd(NetworkUser sender, string cmd, bool recordSubmit = false) { }
    }
    public partial class DirectorCore : global::UnityEngine.MonoBehaviour
    {
        public static DirectorCore instance { get => default; set { } }
        public GameObject TrySpawnObject(DirectorSpawnRequest directorSpawnRequest) { throw new System.NotImplementedException(); }
    }
    public partial class DirectorPlacementRule
    {
        public DirectorPlacementRule() { }
        public DirectorPlacementRule.PlacementMode placementMode;
        public Vector3 position;
        public enum PlacementMode : int { Direct = 0, NearestNode = 3 }
    }
    public partial class DirectorSpawnRequest
    {
        public DirectorSpawnRequest() { }
        public DirectorSpawnRequest(RoR2.SpawnCard a0, RoR2.DirectorPlacementRule a1, RoR2.Xoroshiro128Plus a2) { }
        public bool ignoreTeamMemberLimit;
        public TeamIndex? teamIndexOverride;
    }
    public partial class MusicController : global::UnityEngine.MonoBehaviour
    {
        private void LateUpdate() => On.RoR2.MusicController.LateUpdate_Chain((s) => s.LateUpdateBody())(this);
        private void LateUpdateBody() { }
        public MusicController() { On.RoR2.MusicController.ctor_Chain(s => s.ctorBody())(this); }
        private void ctorBody() { }
    }
    public partial class RoR2Application : global::UnityEngine.MonoBehaviour
    {
        public static Xoroshiro128Plus rng;
        public static bool isInMultiPlayer { get => default; set { } }
    }
    public partial class Run : global::UnityEngine.Networking.NetworkBehaviour
    {
        public List<PickupIndex> availableEquipmentDropList;
        public List<PickupIndex> availableLunarEquipmentDropList;
        public List<PickupIndex> availableLunarItemDropList;
        public List<PickupIndex> availableTier1DropList;
        public List<PickupIndex> availableTier2DropList;
        public List<PickupIndex> availableTier3DropList;
        public Xoroshiro128Plus treasureRng;
        public static Run instance { get => default; set { } }
        public ulong seed { get => default; set { } }
        public static event System.Action<Run> onRunStartGlobal;
        public GameObject GetTeleportEffectPrefab(GameObject bodyObject) { throw new System.NotImplementedException(); }
    }
    public partial class SpawnCard : global::UnityEngine.ScriptableObject
    {
        public HullClassification hullSize;
        public MapNodeGroup.GraphType nodeGraphType;
        public GameObject prefab;
    }
    public partial class Stage : global::UnityEngine.Networking.NetworkBehaviour
    {
        private System.Collections.IEnumerator Start() => On.RoR2.Stage.Start_Chain((s) => s.StartBody())(this);
        private System.Collections.IEnumerator StartBody() { return default; }
    }
    public partial class Xoroshiro128Plus
    {
        public Xoroshiro128Plus() { }
        public Xoroshiro128Plus(ulong a0) { }
        public int RangeInt(int minInclusive, int maxExclusive) { throw new System.NotImplementedException(); }
    }
}
