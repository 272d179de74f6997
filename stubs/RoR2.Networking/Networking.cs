// Stand-in for RoR2's network manager in host mode (one per game, made by StandIn.Scenes): the host's
// client connects once (OnClientConnect, hooked) and is told of each network scene the server loads
// (OnClientSceneChanged, hooked, called by the scene loader after each load), which makes the client
// ready in that scene.
using UnityEngine.Networking;

namespace RoR2.Networking
{
    public partial class NetworkManagerSystem : global::UnityEngine.Networking.NetworkManager
    {
        private static NetworkManagerSystem s_singleton;
        static NetworkManagerSystem() { StandIn.Engine.OnReset += () => s_singleton = null; }

        public static NetworkManagerSystem singleton => s_singleton;

        // The host's own client connection, once connected, and the scene it is ready in
        public NetworkConnection clientConnection { get; private set; }
        public string clientReadyScene { get; private set; }

        private void Awake() => s_singleton = this;

        public void OnClientConnect(global::UnityEngine.Networking.NetworkConnection conn) => On.RoR2.Networking.NetworkManagerSystem.OnClientConnect_Chain((s, conn) => s.OnClientConnectBody(conn))(this, conn);
        private void OnClientConnectBody(global::UnityEngine.Networking.NetworkConnection conn) => clientConnection = conn;

        /// <summary>
        /// Records the scene name only. UNet's NetworkManager.OnClientSceneChanged also readies the
        /// connection with ClientScene.Ready.
        /// </summary>
        public void OnClientSceneChanged(global::UnityEngine.Networking.NetworkConnection conn) => On.RoR2.Networking.NetworkManagerSystem.OnClientSceneChanged_Chain((s, conn) => s.OnClientSceneChangedBody(conn))(this, conn);
        private void OnClientSceneChangedBody(global::UnityEngine.Networking.NetworkConnection conn) => clientReadyScene = networkSceneName;
    }
}
