// Stand-in for BepInEx: the plug-in attributes, BaseUnityPlugin with its ConfigFile bound to
// <Paths.ConfigPath>/<GUID>.cfg, the Chainloader's list of loaded plug-ins, and ConfigFile/ConfigEntry:
// Bind reads the value saved in the .cfg file or takes the default, the file is written with each
// entry's description, type and default, and setting an entry's Value saves the file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using BepInEx.Configuration;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version) { this.GUID = GUID; this.Name = Name; this.Version = Version; }
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        [Flags] public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }
        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency) { this.DependencyGUID = DependencyGUID; this.Flags = Flags; }
        public string DependencyGUID { get; }
        public DependencyFlags Flags { get; }
    }

    public class PluginInfo
    {
        public BepInPlugin Metadata { get; set; }
        public BaseUnityPlugin Instance { get; set; }
    }

    public static class Paths
    {
        // Set by the host before it loads plug-ins
        public static string ConfigPath { get; set; } = Path.Combine(Path.GetTempPath(), "BepInEx", "config");
    }

    public abstract class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            Info = new PluginInfo { Metadata = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin)), Instance = this };
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, Info.Metadata.GUID + ".cfg"), true, Info.Metadata);
        }
        public PluginInfo Info { get; }
        public ConfigFile Config { get; }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        /// <summary>
        /// Nothing in this stub adds to the list, where BepInEx's chainloader fills it with each
        /// plug-in it loads.
        /// </summary>
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();
    }
}

namespace BepInEx.Configuration
{
    public abstract class ConfigEntryBase
    {
        internal ConfigFile m_file;
        public string Section { get; internal set; }
        public string Key { get; internal set; }
        public string Description { get; internal set; }
        public abstract Type SettingType { get; }
        public abstract object DefaultValue { get; }
        public abstract object BoxedValue { get; }
        internal abstract void SetFromString(string text);

        /// <summary>
        /// Booleans are written here as True or False and strings without escaping, where BepInEx
        /// writes booleans in lower case and escapes strings.
        /// </summary>
        internal static string ToText(object value) => value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        internal static object FromText(string text, Type type) =>
            type.IsEnum ? Enum.Parse(type, text.Trim(), true) : Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
    }

    public class ConfigEntry<T> : ConfigEntryBase
    {
        private T m_value;
        private readonly T m_default;
        internal ConfigEntry(T defaultValue) { m_default = m_value = defaultValue; }
        public override Type SettingType => typeof(T);
        public override object DefaultValue => m_default;
        public override object BoxedValue => m_value;
        public T Value
        {
            get => m_value;
            set
            {
                if (Equals(m_value, value)) return;
                m_value = value;
                if (m_file.SaveOnConfigSet) m_file.Save();
            }
        }
        internal override void SetFromString(string text) => m_value = (T)FromText(text, typeof(T));
    }

    public class ConfigFile
    {
        private readonly List<ConfigEntryBase> m_entries = new List<ConfigEntryBase>();
        private readonly Dictionary<(string, string), string> m_saved = new Dictionary<(string, string), string>();
        private readonly BepInPlugin m_owner;

        public string ConfigFilePath { get; }
        public bool SaveOnConfigSet { get; set; } = true;

        public ConfigFile(string configPath, bool saveOnInit, BepInPlugin ownerMetadata)
        {
            ConfigFilePath = configPath;
            m_owner = ownerMetadata;
            if (File.Exists(configPath)) Reload();
            if (saveOnInit) Save();
        }

        private void Reload()
        {
            string section = "";
            foreach (string raw in File.ReadAllLines(ConfigFilePath))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line.StartsWith("[") && line.EndsWith("]")) { section = line.Substring(1, line.Length - 2); continue; }
                int eq = line.IndexOf('=');
                if (eq > 0) m_saved[(section, line.Substring(0, eq).Trim())] = line.Substring(eq + 1).Trim();
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            var entry = (ConfigEntry<T>)m_entries.FirstOrDefault(e => e.Section == section && e.Key == key);
            if (entry != null) return entry;
            entry = new ConfigEntry<T>(defaultValue) { m_file = this, Section = section, Key = key, Description = description };
            if (m_saved.TryGetValue((section, key), out string text))
            {
                try { entry.SetFromString(text); }
                catch (Exception) { /* an unreadable value keeps the default, as BepInEx does */ }
            }
            m_entries.Add(entry);
            if (SaveOnConfigSet) Save();
            return entry;
        }

        public void Save()
        {
            var sb = new StringBuilder();
            if (m_owner != null)
            {
                sb.AppendLine("## Settings file was created by plugin " + m_owner.Name + " v" + m_owner.Version);
                sb.AppendLine("## Plugin GUID: " + m_owner.GUID);
                sb.AppendLine();
            }
            // Only bound entries are written here. A value read from the file whose key is never
            // bound is lost on the next save, where BepInEx keeps such orphaned entries in the
            // file.
            foreach (var group in m_entries.GroupBy(e => e.Section).OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                sb.AppendLine("[" + group.Key + "]").AppendLine();
                foreach (ConfigEntryBase e in group)
                {
                    foreach (string line in (e.Description ?? "").Split('\n')) sb.AppendLine("## " + line);
                    sb.AppendLine("# Setting type: " + e.SettingType.Name);
                    sb.AppendLine("# Default value: " + ConfigEntryBase.ToText(e.DefaultValue));
                    sb.AppendLine(e.Key + " = " + ConfigEntryBase.ToText(e.BoxedValue)).AppendLine();
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath));
            File.WriteAllText(ConfigFilePath, sb.ToString());
        }
    }
}
