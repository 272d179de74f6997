/*
 * Exposes Unity networking role flags through public methods, and overrides serialization so this
 * component writes and reads no synchronized state.
 */
using UnityEngine.Networking;
using UnityEngine;
using RoR2;

namespace NS_ZenbeVex {
    public class NetworkComponent : NetworkBehaviour  {
        public bool IsAuthority () {
            return this.hasAuthority;
        }

        public bool IsServer () {
            return this.isServer;
        }
        
        public bool IsClient () {
            return this.isClient;
        }

        public bool IsLocalPlayer () {
            return this.isLocalPlayer;
        }

        private void UNetVersion () {
        }

        /// <summary>
        /// Returning false tells the networking layer nothing was written, so no sync data is sent
        /// for this component.
        /// </summary>
        public override bool OnSerialize (NetworkWriter writer, bool forceAll) {
            return false;
        }

        public override void OnDeserialize (NetworkReader reader, bool initialState) {
        }
    }
}
