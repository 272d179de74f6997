// The run part of the stand-in's scene loading (what the game's run, its stage scenes, the outro and its
// long-lived objects do). Not a game API: the driver's side.
//   Scenes.LoadContent()             the game has loaded its content (after the plug-ins' Awake): the
//                                    catalogs are built, and R2API refuses additions from then on.
//   Scenes.StartRun(survivor, seed)  in the lobby, starts a run: loads the content if not yet done, makes the
//                                    game's long-lived objects (network manager, whose client connects now,
//                                    music controller, console, global event manager), registers the network
//                                    prefabs, the Run (with the seed) and the TeamManager, and each local
//                                    player's master from CommandoMaster with the survivor's body (a player
//                                    is added if there is none; a player who has a master keeps it); all of
//                                    these are kept across scenes. survivor: null for the character select's
//                                    choice, else Commando. At its Start, the next frame, the Run raises
//                                    onRunStartGlobal (the lobby is still there) and loads the first stage.
//   Scenes.LoadStage(sceneName)      loads a stage scene: the active scene and NetworkManager.networkSceneName
//                                    become sceneName; the stage's objects are made - the ground node graph
//                                    (nodes every NodeSpacing m on the floor y = 0), the DirectorCore, the
//                                    Stage (its Start, at the next frame, spawns each player's body at the
//                                    origin) and a camera rig per local player (which makes the HUD once its
//                                    player's body exists); then NetworkManagerSystem.OnClientSceneChanged.
//   Scenes.AdvanceStage()            the stage is cleared: the run loads its next stage (as "next_stage").
//   Scenes.EndRun()                  the run is won: loads the "outro" scene, which shows the first player's
//                                    survivor's outro flavor text ("OutroFlavorText"), ends the run (the Run,
//                                    the players' masters and the TeamManager are destroyed), then
//                                    OnClientSceneChanged.
//   Scenes.DontDestroyOnLoad(go)     keeps a root object across scene loads (Unity's DontDestroyOnLoad).
//   Scenes.MusicController           the game's music controller (made by StartRun, LoadStage or EndRun).
using System.Linq;
using RoR2;
using RoR2.ContentManagement;
using RoR2.Navigation;
using RoR2.Networking;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace StandIn
{
    public static partial class Scenes
    {
        public const float NodeSpacing = 5f;
        public const int NodesPerSide = 21;

        private static class RunParts
        {
            internal static MusicController music;
            static RunParts() { Engine.OnReset += () => music = null; }
        }

        public static MusicController MusicController => RunParts.music;

        public static void DontDestroyOnLoad(GameObject go) => SceneManager.MarkPersistent(go.transform.root.gameObject);

        public static void LoadContent() => ContentManager.InitCatalogs();

        // The objects the game makes once, at its start, and keeps
        private static void EnsureGameObjects()
        {
            if (NetworkManagerSystem.singleton == null)
                DontDestroyOnLoad(new GameObject("NetworkManager").AddComponent<NetworkManagerSystem>().gameObject);
            if (RunParts.music == null)
            {
                RunParts.music = new GameObject("MusicController").AddComponent<MusicController>();
                DontDestroyOnLoad(RunParts.music.gameObject);
            }
            if (RoR2.Console.instance == null) DontDestroyOnLoad(new GameObject("Console").AddComponent<RoR2.Console>().gameObject);
            DontDestroyOnLoad(SetupCombat().gameObject);
        }

        public static Run StartRun(SurvivorDef survivor = null, ulong seed = 0UL)
        {
            LoadContent();
            EnsureGameObjects();
            NetworkManagerSystem network = NetworkManagerSystem.singleton;
            if (network.clientConnection == null) network.OnClientConnect(new NetworkConnection());
            R2API.PrefabAPI.RegisterNetworkPrefabs();

            survivor = survivor ?? SelectedSurvivor ?? ContentManager.survivorDefs.FirstOrDefault();
            var runObject = new GameObject("Run");
            runObject.AddComponent<NetworkIdentity>();
            Run run = runObject.AddComponent<Run>();
            run.seed = seed;
            NetworkServer.Spawn(runObject);
            DontDestroyOnLoad(runObject);
            DontDestroyOnLoad(EnsureTeamManager().gameObject);

            if (NetworkUser.readOnlyInstancesList.Count == 0) AddLocalPlayer();
            foreach (NetworkUser user in NetworkUser.readOnlyInstancesList.ToArray())
            {
                DontDestroyOnLoad(user.gameObject);
                if (user.master == null && survivor != null) SpawnPlayerMaster(user, survivor.bodyPrefab);
                if (user.master) DontDestroyOnLoad(user.master.gameObject);
            }
            return run;
        }

        public static Stage LoadStage(string sceneName)
        {
            EnsureGameObjects();
            SceneManager.LoadScene(sceneName);
            NetworkManager.networkSceneName = sceneName;

            MapNodeGroup ground = new GameObject("SceneInfo").AddComponent<MapNodeGroup>();
            ground.graphType = MapNodeGroup.GraphType.Ground;
            float half = (NodesPerSide - 1) * NodeSpacing / 2f;
            for (int x = 0; x < NodesPerSide; x++)
                for (int z = 0; z < NodesPerSide; z++)
                    ground.nodes.Add(new Vector3(x * NodeSpacing - half, 0f, z * NodeSpacing - half));
            new GameObject("Director").AddComponent<DirectorCore>();

            var stageObject = new GameObject("Stage");
            stageObject.AddComponent<NetworkIdentity>();
            Stage stage = stageObject.AddComponent<Stage>();
            NetworkServer.Spawn(stageObject);

            foreach (PlayerCharacterMasterController player in PlayerCharacterMasterController.instances.ToArray())
                CameraRigController.Create().targetPlayer = player;

            NetworkManagerSystem.singleton.OnClientSceneChanged(NetworkManagerSystem.singleton.clientConnection);
            return stage;
        }

        public static void AdvanceStage() => Run.instance.AdvanceStage();

        public static void EndRun()
        {
            EnsureGameObjects();
            CharacterMaster firstPlayer = PlayerCharacterMasterController.instances.FirstOrDefault()?.master;
            SurvivorDef survivor = firstPlayer ? ContentManager.survivorDefs.FirstOrDefault(s => s.bodyPrefab == firstPlayer.bodyPrefab) : null;

            SceneManager.LoadScene("outro");
            NetworkManager.networkSceneName = "outro";
            foreach (PlayerCharacterMasterController player in PlayerCharacterMasterController.instances.ToArray())
                Engine.DestroyNow(player.gameObject);
            if (Run.instance) Engine.DestroyNow(Run.instance.gameObject);
            if (TeamManager.instance) Engine.DestroyNow(TeamManager.instance.gameObject);

            var text = new GameObject("OutroFlavorText", typeof(RectTransform), typeof(Text));
            text.GetComponent<Text>().text = survivor ? Language.GetString(survivor.outroFlavorToken) : "";

            NetworkManagerSystem.singleton.OnClientSceneChanged(NetworkManagerSystem.singleton.clientConnection);
        }
    }
}
