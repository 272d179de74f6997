// Stand-in for Unity's scene management, one scene at a time: LoadScene destroys the root objects of the
// scene being left and makes the named scene the active one; the objects built for the new scene are
// then created by the stand-in's scene loaders (StandIn.Scenes). Objects kept across loads (Unity's
// DontDestroyOnLoad: the objects made before the first scene load - BepInEx's manager -, and those the
// scene loaders mark, e.g. the Run and players' masters) and the prefabs under Engine.AssetRoot are not
// part of any scene. GetActiveScene().GetRootGameObjects() lists the active scene's roots.
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine.SceneManagement
{
    public partial struct Scene
    {
        internal Scene(string sceneName) { name = sceneName; }

        public string name { get; }

        public GameObject[] GetRootGameObjects() =>
            name == SceneManager.s_activeSceneName ? SceneManager.SceneRoots().ToArray() : new GameObject[0];
    }

    public partial class SceneManager
    {
        internal static string s_activeSceneName = "";
        private static readonly HashSet<GameObject> s_persistent = new HashSet<GameObject>();
        private static bool s_anySceneLoaded;

        static SceneManager()
        {
            Engine.OnReset += () => { s_activeSceneName = ""; s_persistent.Clear(); s_anySceneLoaded = false; };
        }

        public static Scene GetActiveScene() => new Scene(s_activeSceneName);

        public static void LoadScene(string sceneName)
        {
            if (!s_anySceneLoaded)
            {
                s_anySceneLoaded = true;
                foreach (GameObject root in Engine.Roots) s_persistent.Add(root);
            }
            foreach (GameObject root in SceneRoots()) Engine.DestroyNow(root);
            s_activeSceneName = sceneName;
        }

        // Unity's Object.DontDestroyOnLoad for a root object
        internal static void MarkPersistent(GameObject root) => s_persistent.Add(root);

        internal static IEnumerable<GameObject> SceneRoots()
        {
            GameObject assets = Engine.AssetRoot.gameObject;
            return Engine.Roots.Where(r => r && r != assets && !s_persistent.Contains(r));
        }
    }
}
