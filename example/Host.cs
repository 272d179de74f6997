// The host's part of the start, done here because neither BepInEx nor the game is present: BepInEx
// loading the plug-in (a GameObject with MainPlugin added, its config bound in the given folder, the
// Chainloader listing it) and Unity's frame loop at a fixed step, on the stand-in in stubs/.
using System.IO;
using BepInEx;
using BepInEx.Bootstrap;
using Example.Pack;
using NS_ZenbeVex;
using StandIn;
using UnityEngine;

namespace Example
{
    public class Host
    {
        public const float FrameTime = 1f / 60f;

        public MainPlugin Plugin { get; private set; }
        public string ConfigDir { get; }
        public string ConfigFilePath => Path.Combine(ConfigDir, MainPlugin.MOD_UID + ".cfg");

        // A new start: the stand-in's scene, clock and hooks begin empty, as in a new game process
        public Host(string configDir)
        {
            ConfigDir = configDir;
            Engine.Reset();
            Hooks.ClearAll();
        }

        // BepInEx's part: the config folder, the plug-in's GameObject, the list of loaded plug-ins
        public void LoadPlugin()
        {
            Paths.ConfigPath = ConfigDir;
            var manager = new GameObject("BepInEx_Manager");
            Plugin = manager.AddComponent<MainPlugin>();
            Chainloader.PluginInfos[MainPlugin.MOD_UID] = Plugin.Info;
        }

        // The character pack, a plug-in that depends on ZenbeVex, loads after it
        public void LoadPack()
        {
            PackPlugin pack = Plugin.gameObject.AddComponent<PackPlugin>();
            Chainloader.PluginInfos[PackPlugin.GUID] = pack.Info;
        }

        // Unity's part: frames of a fixed step for the given time
        public void Run(float seconds) => Engine.Run(seconds, FrameTime);
        public void Frame() => Engine.Step(FrameTime);
    }
}
