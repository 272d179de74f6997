// Stand-in for Unity's AssetBundle. A real bundle is a binary of serialized assets; this one reads the
// plainest listing that a placeholder bundle can ship, UTF-8 text, one entry a line:
//   # comment
//   prefab <Name>                    a UI prefab: a GameObject with a RectTransform, built under
//                                    Engine.AssetRoot when first loaded
//   <child/path> [Type...] [inactive]  a child of the prefab above (parents made as needed), with the named
//                                    components (e.g. Image, Text, Button; any stand-in Component type)
//   blank-art                        the bundle's art is missing: any other name asked is a blank asset of
//                                    the asked type, named as asked (Sprite, Material, Texture, a GameObject)
// LoadAsset gives the same object each time it is asked for a name and type, and null when the bundle
// has no such asset (a listed prefab asked as another type, or any unlisted name without blank-art).
// Loaded bundles are unloaded by Engine.Reset, as a new process would start without them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using StandIn;

namespace UnityEngine
{
    public partial class AssetBundle : global::UnityEngine.Object
    {
        private static readonly List<AssetBundle> s_loaded = new List<AssetBundle>();

        private readonly Dictionary<string, List<string>> m_prefabLines = new Dictionary<string, List<string>>();
        private readonly Dictionary<(string, Type), Object> m_assets = new Dictionary<(string, Type), Object>();
        private bool m_blankArt;

        private AssetBundle() { }

        static AssetBundle()
        {
            Engine.OnReset += () =>
            {
                foreach (AssetBundle bundle in s_loaded) Engine.DestroyNow(bundle);
                s_loaded.Clear();
            };
        }

        public static AssetBundle LoadFromStream(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            using (var reader = new StreamReader(stream, Encoding.UTF8)) return Load(reader.ReadToEnd());
        }

        // As Unity does for data that is not a bundle, logs an error and gives null
        private static AssetBundle Load(string listing)
        {
            var bundle = new AssetBundle();
            List<string> current = null;
            foreach (string raw in listing.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "blank-art") bundle.m_blankArt = true;
                else if (line.StartsWith("prefab ")) bundle.m_prefabLines[line.Substring(7).Trim()] = current = new List<string>();
                else if (current != null) current.Add(line);
                else
                {
                    Debug.LogError("Failed to read data for the AssetBundle: unexpected line \"" + line + "\"");
                    return null;
                }
            }
            s_loaded.Add(bundle);
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (m_assets.TryGetValue((name, typeof(T)), out Object found) && found != null) return (T)found;
            Object asset;
            if (m_prefabLines.TryGetValue(name, out List<string> lines))
                asset = typeof(T).IsAssignableFrom(typeof(GameObject)) ? BuildPrefab(name, lines) : null;
            else
                asset = m_blankArt ? Blank(typeof(T), name) : null;
            if (asset == null) return null;
            m_assets[(name, typeof(T))] = asset;
            return (T)asset;
        }

        private static Object Blank(Type type, string name)
        {
            Object asset;
            if (type == typeof(GameObject)) asset = NewAssetObject(name, false);
            else if (typeof(ScriptableObject).IsAssignableFrom(type)) asset = ScriptableObject.CreateInstance(type);
            else if (typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            else asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        private static GameObject NewAssetObject(string name, bool rectTransform)
        {
            var go = new GameObject(name, rectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.transform.SetParent(Engine.AssetRoot, false);
            return go;
        }

        private static GameObject BuildPrefab(string name, List<string> lines)
        {
            GameObject root = NewAssetObject(name, true);
            foreach (string line in lines)
            {
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                Transform parent = root.transform;
                foreach (string part in words[0].Split('/'))
                {
                    Transform child = parent.Find(part);
                    if (child == null)
                    {
                        child = new GameObject(part, typeof(RectTransform)).transform;
                        child.SetParent(parent, false);
                    }
                    parent = child;
                }
                foreach (string word in words.Skip(1))
                {
                    if (word == "inactive") parent.gameObject.SetActive(false);
                    else parent.gameObject.AddComponent(ComponentType(word));
                }
            }
            return root;
        }

        // A component named by its type's name (or full name) among the stand-in's types
        private static Type ComponentType(string typeName)
        {
            Type[] matches = typeof(AssetBundle).Assembly.GetTypes()
                .Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && (t.Name == typeName || t.FullName == typeName)).ToArray();
            if (matches.Length != 1) throw new InvalidDataException("AssetBundle: no single component type named " + typeName);
            return matches[0];
        }
    }
}
