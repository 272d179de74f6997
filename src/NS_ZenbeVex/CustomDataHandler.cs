/*
 * Holds a string-keyed store of values on a character's master and mirrors writes across the
 * network. Set stores the value locally first. On the server it forwards the value to clients
 * through a ClientRpc; otherwise it sends a Command to the server, which stores it and
 * rebroadcasts it through the same Rpc. Each networked handler returns early under an IsAuthority
 * or IsServer guard instead of applying the value again. Only int, bool, float and string values
 * are sent; any other type stays local.
 */
using System.Collections.Generic;
using RoR2;
using UnityEngine.Networking;

namespace NS_ZenbeVex
{
    public class CustomDataHandler : NetworkComponent
    {
        // --------------------------
        // Static Helpers
        // --------------------------

        public static CustomDataHandler GetForBody(CharacterBody characterBody)
        {
            if (characterBody == null || characterBody.master == null)
                return null;

            // Callers that start from a body reach the same instance CharacterModComponent caches
            // from the master.
            return characterBody.master.GetComponent<CustomDataHandler>();
        }

        // --------------------------
        // Runtime State
        // --------------------------

        private Dictionary<string, object> m_values = new Dictionary<string, object>();

        // --------------------------
        // Generic API
        // --------------------------

        public void Set<T>(string key, T value)
        {
            SetLocal(key, value);

            // typeof(T) is matched exactly, so Set<long> or Set<double> writes locally but sends
            // nothing.
            if (typeof(T) == typeof(int))
            {
                // Boxing then unboxing turns the generic value into an int; this holds only
                // because T is int in this branch.
                var intValue = (int)(object)value;
                if (IsServer())
                    RpcSetInt(key, intValue);
                else
                    CmdSetInt(key, intValue);
            }
            else if (typeof(T) == typeof(bool))
            {
                var boolValue = (bool)(object)value;
                if (IsServer())
                    RpcSetBool(key, boolValue);
                else
                    CmdSetBool(key, boolValue);
            }
            else if (typeof(T) == typeof(float))
            {
                var floatValue = (float)(object)value;
                if (IsServer())
                    RpcSetFloat(key, floatValue);
                else
                    CmdSetFloat(key, floatValue);
            }
            else if (typeof(T) == typeof(string))
            {
                var stringValue = (string)(object)value;
                if (IsServer())
                    RpcSetString(key, stringValue);
                else
                    CmdSetString(key, stringValue);
            }
        }

        public T Get<T>(string key, T defaultValue = default)
        {
            // The cast unboxes with the exact stored type, so a value stored by Set<int> and read
            // with Get<float> throws InvalidCastException instead of converting.
            if (m_values.TryGetValue(key, out object value))
                return (T)value;

            return defaultValue;
        }

        // --------------------------
        // Int Helpers
        // --------------------------

        public void SetIntValue(string key, int value)
        {
            // Unlike Set, the server path uses RpcApplyIntValue, whose guard checks IsServer
            // rather than IsAuthority.
            SetLocal(key, value);

            if (IsServer())
                RpcApplyIntValue(key, value);
            else
                CmdSetInt(key, value);
        }

        private void SetLocal(string key, object value)
        {
            // The indexer overwrites any existing entry, so one key holds one value whatever its
            // type.
            m_values[key] = value;
        }

        // --------------------------
        // Networking Internal
        // --------------------------

        [Command]
        private void CmdSetInt(string key, int value)
        {
            // Commands run on the server; when IsAuthority() holds there, the value is neither
            // stored nor rebroadcast.
            if (IsAuthority())
                return;

            SetLocal(key, value);

            // The rebroadcast reaches every client; the Rpc's IsAuthority guard leaves the value
            // untouched wherever IsAuthority() is true.
            RpcSetInt(key, value);
        }
        [ClientRpc]
        private void RpcSetInt(string key, int value)
        {
            if (IsAuthority())
                return;

            SetLocal(key, value);
        }
        [ClientRpc]
        private void RpcApplyIntValue(string key, int value)
        {
            // Returning on the server skips a second write there, since SetIntValue already stored
            // the value.
            if (IsServer())
                return;

            SetLocal(key, value);
        }

        [Command]
        private void CmdSetBool(string key, bool value)
        {
            if (IsAuthority())
                return;

            SetLocal(key, value);

            RpcSetBool(key, value);
        }
        [ClientRpc]
        private void RpcSetBool(string key, bool value)
        {
            if (IsAuthority())
                return;

            SetLocal(key, value);
        }
        [Command]
        private void CmdSetFloat(string key, float value)
        {
            if (IsAuthority())
                return;

            SetLocal(key, value);

            RpcSetFloat(key, value);
        }
        [ClientRpc]
        private void RpcSetFloat(string key, float value)
        {
            if (IsAuthority())
                return;

            SetLocal(key, value);
        }
        [Command]
        private void CmdSetString(string key, string value)
        {
            if (IsAuthority())
                return;

            SetLocal(key, value);

            RpcSetString(key, value);
        }
        [ClientRpc]
        private void RpcSetString(string key, string value)
        {
            if (IsAuthority())
                return;

            SetLocal(key, value);
        }
    }
}
