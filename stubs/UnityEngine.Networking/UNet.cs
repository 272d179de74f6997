// Stand-in for UNet's high-level API in host mode: one process is the server, the client and every local
// player's authority at once, so [Command] and [ClientRpc] methods are plain calls. NetworkServer.Spawn
// gives an object its netId; an identity with localPlayerAuthority has authority only when a local
// player's connection owns it (SpawnWithClientAuthority), any other spawned identity is the server's.
using System;

namespace UnityEngine.Networking
{
    /// <summary>
    /// Imitates UNet's high-level API in host mode: spawning only hands out net ids and sets each
    /// identity's owner and local-player flag.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { }

    public class NetworkConnection { }

    public class NetworkReader { }
    public class NetworkWriter { }

    public struct NetworkInstanceId : IEquatable<NetworkInstanceId>
    {
        public NetworkInstanceId(uint value) { Value = value; }
        public uint Value { get; }
        public bool IsEmpty() => Value == 0;
        public static bool operator ==(NetworkInstanceId c1, NetworkInstanceId c2) => c1.Value == c2.Value;
        public static bool operator !=(NetworkInstanceId c1, NetworkInstanceId c2) => c1.Value != c2.Value;
        public bool Equals(NetworkInstanceId other) => Value == other.Value;
        public override bool Equals(object obj) => obj is NetworkInstanceId id && Equals(id);
        public override int GetHashCode() => (int)Value;
        public override string ToString() => Value.ToString();
    }

    public sealed class NetworkIdentity : MonoBehaviour
    {
        private static uint s_nextNetId = 1;
        public bool localPlayerAuthority;
        public NetworkInstanceId netId { get; private set; }
        public NetworkConnection clientAuthorityOwner { get; private set; }
        public bool isLocalPlayer { get; private set; }
        public bool isServer => NetworkServer.active && !netId.IsEmpty();
        public bool hasAuthority => !netId.IsEmpty() && (localPlayerAuthority ? clientAuthorityOwner != null : NetworkServer.active);

        internal void OnSpawn(NetworkConnection owner, bool asPlayer = false)
        {
            isLocalPlayer = asPlayer;
            if (netId.IsEmpty()) netId = new NetworkInstanceId(s_nextNetId++);
            clientAuthorityOwner = owner;
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        private NetworkIdentity m_identity;
        private NetworkIdentity identity => m_identity != null ? m_identity : (m_identity = GetComponentInParent<NetworkIdentity>());

        public bool isServer => identity != null && identity.isServer;
        public bool isClient => NetworkClient.active && identity != null && !identity.netId.IsEmpty();
        public bool hasAuthority => identity != null && identity.hasAuthority;
        public bool isLocalPlayer => identity != null && identity.isLocalPlayer;
        public bool localPlayerAuthority => identity != null && identity.localPlayerAuthority;
        public NetworkInstanceId netId => identity != null ? identity.netId : default;

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) => false;
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }
    }

    public class NetworkServer
    {
        /// <summary>
        /// Starts true in this stub, unlike UNet, where it stays false until a server is started.
        /// </summary>
        public static bool active { get; set; } = true;

        /// <summary>
        /// This stub spawns whether or not NetworkServer.active is set, unlike UNet, which refuses
        /// without an active server.
        /// </summary>
        public static void Spawn(GameObject obj) => SpawnWithClientAuthority(obj, (NetworkConnection)null);
        public static bool SpawnWithClientAuthority(GameObject obj, NetworkConnection conn)
        {
            foreach (NetworkIdentity identity in obj.GetComponentsInChildren<NetworkIdentity>(true)) identity.OnSpawn(conn);
            return true;
        }
        // The player object of a local connection (each local player in host mode)
        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            // This stub ignores playerControllerId.
            foreach (NetworkIdentity identity in player.GetComponentsInChildren<NetworkIdentity>(true)) identity.OnSpawn(conn, true);
            return true;
        }
    }

    public class NetworkClient
    {
        /// <summary>
        /// Starts true in this stub, unlike UNet, where it is false until a client connects.
        /// </summary>
        public static bool active { get; set; } = true;
    }

    public class NetworkManager : MonoBehaviour
    {
        public static string networkSceneName = "";
    }
}
