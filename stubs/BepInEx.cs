// Stand-in for BepInEx 6 (IL2CPP): the plug-in attribute and base class, the config file with its entries,
// the log and the paths. The config file is read when it is made, so saved values are the ones bound,
// and written as [Section], "## description" and "Key = value", values serialized as BepInEx does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public string GUID, Name, Version;
        public BepInPlugin(string guid, string name, string version) => (GUID, Name, Version) = (guid, name, version);
    }

    public static class Paths
    {
        /// <summary>
        /// Relative to the working directory here, whereas BepInEx puts its config folder under its
        /// own root beside the game.
        /// </summary>
        public static string ConfigPath { get; } = Path.GetFullPath(Path.Combine("BepInEx", "config"));
    }
}

namespace BepInEx.Unity.IL2CPP
{
    using BepInEx.Configuration;
    using BepInEx.Logging;

    public abstract class BasePlugin
    {
        public ManualLogSource Log { get; }
        public ConfigFile Config { get; }

        protected BasePlugin()
        {
            var info = GetType().GetCustomAttribute<BepInPlugin>();
            Log = new ManualLogSource(info.Name);
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, info.GUID + ".cfg"));
        }

        public abstract void Load();

        /// <summary>Added to the plug-ins' own object, which lives through every scene.</summary>
        public T AddComponent<T>() where T : Component => new GameObject("BepInEx_Manager").AddComponent<T>();
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        readonly string source;
        public ManualLogSource(string source) => this.source = source;
        /// <summary>
        /// Writes straight to the console here, whereas BepInEx's ManualLogSource raises a log
        /// event that its registered listeners write out.
        /// </summary>
        public void LogInfo(object data) => Console.WriteLine($"[Info   :{source}] {data}");
        public void LogWarning(object data) => Console.WriteLine($"[Warning:{source}] {data}");
    }
}

namespace BepInEx.Configuration
{
    public record ConfigDefinition(string Section, string Key);

    public class ConfigFile
    {
        readonly string path;
        readonly Dictionary<ConfigDefinition, string> saved = new();
        readonly List<ConfigEntryBase> entries = new();
        public bool SaveOnConfigSet = true;

        public ConfigFile(string path)
        {
            this.path = path;
            if (!File.Exists(path)) return;
            string section = "";
            foreach (var line in File.ReadAllLines(path).Select(l => l.Trim()))
            {
                if (line.StartsWith("[") && line.EndsWith("]")) section = line[1..^1];
                else if (!line.StartsWith("#") && line.IndexOf('=') is > 0 and var eq)
                    saved[new ConfigDefinition(section, line[..eq].Trim())] = line[(eq + 1)..].Trim();
            }
        }

        public IEnumerable<ConfigDefinition> Keys => entries.Select(e => e.Definition);
        public ConfigEntryBase this[ConfigDefinition key] => entries.First(e => e.Definition == key);

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            var e = new ConfigEntry<T>(this, new ConfigDefinition(section, key), defaultValue, description);
            if (saved.TryGetValue(e.Definition, out var text))
                try { e.Value = (T)ConfigEntryBase.Parse(text, typeof(T)); } catch (Exception) { }
            entries.Add(e);
            return e;
        }

        /// <summary>
        /// Writes only the entries bound in this run, each with its description. BepInEx also
        /// writes a header and each setting's type and default value, and it keeps saved values
        /// that nothing has bound yet.
        /// </summary>
        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using var w = new StreamWriter(path);
            foreach (var group in entries.GroupBy(e => e.Definition.Section))
            {
                w.WriteLine($"[{group.Key}]\n");
                foreach (var e in group)
                    w.WriteLine($"## {e.Description}\n{e.Definition.Key} = {e.GetSerializedValue()}\n");
            }
        }

        internal void Changed() { if (SaveOnConfigSet) Save(); }
    }

    public abstract class ConfigEntryBase
    {
        public ConfigDefinition Definition { get; protected init; }
        public string Description { get; protected init; }
        public object DefaultValue { get; protected init; }
        public abstract object BoxedValue { get; set; }

        public string GetSerializedValue() => BoxedValue switch
        {
            bool b => b ? "true" : "false",
            IFormattable f and not Enum => f.ToString(null, CultureInfo.InvariantCulture),
            var v => v.ToString(),
        };

        public void SetSerializedValue(string text) => BoxedValue = Parse(text, DefaultValue.GetType());

        internal static object Parse(string text, Type type) => type.IsEnum ? Enum.Parse(type, text)
            : type == typeof(string) ? text : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    public class ConfigEntry<T> : ConfigEntryBase
    {
        readonly ConfigFile file;
        T value;

        internal ConfigEntry(ConfigFile file, ConfigDefinition definition, T defaultValue, string description)
        {
            (this.file, Definition, DefaultValue, Description, value) = (file, definition, defaultValue, description, defaultValue);
        }

        public T Value
        {
            get => value;
            set
            {
                if (Equals(this.value, value)) return;
                this.value = value;
                file.Changed();
            }
        }

        public override object BoxedValue { get => Value; set => Value = (T)value; }
    }
}
