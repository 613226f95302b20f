// Stand-in for the BepInEx loader: the plugin base class and attributes, the loader's table of
// installed plug-ins, and config files saved as "[Section]" and "Key = value" lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }

        /// <summary>
        /// Only the GUID is kept; in BepInEx the attribute also exposes the name and version.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version) { this.GUID = GUID; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }

        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency) { }
    }

    public class PluginInfo { }

    public static class Paths
    {
        public static string ConfigPath { get; } = Path.Combine(Directory.GetCurrentDirectory(), "BepInEx", "config");
    }

    public abstract class BaseUnityPlugin : UnityEngine.MonoBehaviour
    {
        public ConfigFile Config { get; }

        protected BaseUnityPlugin()
        {
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, GetType().GetCustomAttribute<BepInPlugin>().GUID + ".cfg"));
        }
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        /// <summary>
        /// Empty until code adds entries, whereas BepInEx's chainloader fills it with each plug-in
        /// it loads.
        /// </summary>
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();
    }
}

namespace BepInEx.Configuration
{
    public class ConfigDefinition
    {
        public string Section { get; }
        public string Key { get; }

        public ConfigDefinition(string section, string key) { Section = section; Key = key; }
    }

    public class ConfigDescription
    {
        /// <summary>
        /// The text is dropped here; BepInEx keeps it and writes it into the file above the
        /// setting.
        /// </summary>
        public ConfigDescription(string description) { }
    }

    public class ConfigEntry<T>
    {
        private readonly ConfigFile file;
        private readonly ConfigDefinition definition;
        private T value;

        internal ConfigEntry(ConfigFile file, ConfigDefinition definition, T value) { this.file = file; this.definition = definition; this.value = value; }

        /// <summary>Setting the value saves the file at once.</summary>
        public T Value
        {
            get => value;
            set
            {
                this.value = value;
                file.Save(definition, Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }
    }

    public class ConfigFile
    {
        public string ConfigFilePath { get; }
        private readonly Dictionary<(string section, string key), string> saved = new Dictionary<(string, string), string>();

        public ConfigFile(string configPath)
        {
            ConfigFilePath = configPath;
            if (!File.Exists(configPath)) return;
            string section = "";
            foreach (string line in File.ReadAllLines(configPath).Select(l => l.Trim()))
            {
                int equals = line.IndexOf('=');
                if (line.StartsWith("[")) section = line.Trim('[', ']');
                else if (equals > 0) saved[(section, line.Substring(0, equals).Trim())] = line.Substring(equals + 1).Trim();
            }
        }

        /// <summary>The saved value for that section and key, else the default.</summary>
        public ConfigEntry<T> Bind<T>(ConfigDefinition configDefinition, T defaultValue, ConfigDescription configDescription = null)
        {
            // Bind writes nothing here, while BepInEx by default saves the file on Bind.
            T value = saved.TryGetValue((configDefinition.Section, configDefinition.Key), out string text)
                ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture)
                : defaultValue;
            return new ConfigEntry<T>(this, configDefinition, value);
        }

        internal void Save(ConfigDefinition definition, string value)
        {
            saved[(definition.Section, definition.Key)] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFilePath));
            File.WriteAllLines(ConfigFilePath, saved.GroupBy(entry => entry.Key.section).SelectMany(section =>
                new[] { "[" + section.Key + "]" }.Concat(section.Select(entry => entry.Key.key + " = " + entry.Value)).Concat(new[] { "" })));
        }
    }
}
