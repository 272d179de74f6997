// The character part of the stand-in's "scene loading" (what the game does to put players in a stage):
//   Scenes.AddLocalPlayer(userName)              a local player joining: its NetworkUser object added with
//                                                AddPlayerForConnection on a new connection, and its LocalUser;
//                                                the user stays across scene loads
//   Scenes.SpawnPlayerMaster(user, bodyPrefab)   the player's master, from Prefabs/CharacterMasters/
//                                                CommandoMaster, with the chosen survivor's body prefab, linked
//                                                to the user and spawned on the network (no body yet); it
//                                                stays across stages, as the run's players' masters do
//   Scenes.SpawnPlayerBody(master, foot, yaw)    the master's body standing at a foot position, facing yaw
//                                                degrees, through CharacterMaster.Respawn (as a stage does)
//   Scenes.SpawnPlayer(user, bodyPrefab, foot)   both of the above
//   Scenes.SetPlayerAim(yaw, pitch, player)      a local player's aim (the camera's in the game): yaw in
//                                                degrees around up, pitch in degrees up from the horizontal;
//                                                W/A/S/D move relative to the yaw. A new body starts aiming
//                                                where it faces. GetPlayerAim gives it back.
//   Scenes.AnimationState(animator, layer)        the name of the state an animator's layer plays (or null)
//   Scenes.EnsureTeamManager()                   the run's TeamManager (team experience and levels)
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace StandIn
{
    public static partial class Scenes
    {
        public static NetworkUser AddLocalPlayer(string userName = "Player")
        {
            var go = new GameObject("NetworkUser");
            go.AddComponent<NetworkIdentity>();
            NetworkUser user = go.AddComponent<NetworkUser>();
            user.userName = userName;
            NetworkServer.AddPlayerForConnection(new NetworkConnection(), go, 0);
            DontDestroyOnLoad(go);
            LocalUserManager.AddUser(user);
            return user;
        }

        public static CharacterMaster SpawnPlayerMaster(NetworkUser user, GameObject bodyPrefab)
        {
            EnsureTeamManager();
            GameObject masterObject = Object.Instantiate(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterMasters/CommandoMaster"));
            CharacterMaster master = masterObject.GetComponent<CharacterMaster>();
            master.bodyPrefab = bodyPrefab;
            master.teamIndex = TeamIndex.Player;
            masterObject.GetComponent<PlayerCharacterMasterController>().LinkToNetworkUser(user);
            NetworkServer.Spawn(masterObject);
            DontDestroyOnLoad(masterObject);
            return master;
        }

        public static CharacterBody SpawnPlayerBody(CharacterMaster master, Vector3 footPosition, float yawDegrees = 0f)
        {
            var args = new CharacterMaster.RespawnArgs { footPosition = footPosition, rotation = Quaternion.Euler(0f, yawDegrees, 0f) };
            return master.Respawn(ref args);
        }

        public static CharacterBody SpawnPlayer(NetworkUser user, GameObject bodyPrefab, Vector3 footPosition, float yawDegrees = 0f) =>
            SpawnPlayerBody(SpawnPlayerMaster(user, bodyPrefab), footPosition, yawDegrees);

        public static void SetPlayerAim(float yawDegrees, float pitchDegrees, int playerIndex = 0)
        {
            PlayerCharacterMasterController player = PlayerCharacterMasterController.instances[playerIndex];
            player.aimYaw = yawDegrees;
            player.aimPitch = Mathf.Clamp(pitchDegrees, -89f, 89f);
        }

        public static Vector2 GetPlayerAim(int playerIndex = 0)
        {
            PlayerCharacterMasterController player = PlayerCharacterMasterController.instances[playerIndex];
            return new Vector2(player.aimYaw, player.aimPitch);
        }

        public static string AnimationState(Animator animator, int layer) => animator.CurrentStateName(layer);

        public static TeamManager EnsureTeamManager()
        {
            if (TeamManager.instance) return TeamManager.instance;
            var go = new GameObject("TeamManager");
            go.AddComponent<NetworkIdentity>();
            TeamManager manager = go.AddComponent<TeamManager>();
            NetworkServer.Spawn(go);
            return manager;
        }
    }
}
