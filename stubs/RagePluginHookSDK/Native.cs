// Stand-in for RAGE Plugin Hook's SDK (the game and the hook can't run here): native calls, the INI
// reader and the plugin attribute.
using System;
using System.IO;

namespace Rage.Native
{
    /// <summary>Calls into the game by native name. Here each call is recorded and answers default(T).</summary>
    public static class NativeFunction
    {
        public static T CallByName<T>(string name, params object[] args)
        {
            Game.Print("native", name, args);
            return default(T);
        }
    }
}

namespace Rage
{
    /// <summary>
    /// A plain INI file ([Section], Key=Value) at a path relative to the game folder, backslashes read
    /// as the folder separator. It is read afresh on each read; a missing file or key gives the default.
    /// </summary>
    public class InitializationFile
    {
        readonly string path;

        public InitializationFile(string path)
        {
            this.path = path.Replace('\\', Path.DirectorySeparatorChar);
        }

        public short ReadInt16(string section, string key, short defaultValue)
        {
            short value;
            return short.TryParse(Read(section, key), out value) ? value : defaultValue;
        }

        public bool ReadBoolean(string section, string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(Read(section, key), out value) ? value : defaultValue;
        }

        string Read(string section, string key)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            string current = null;
            foreach (var raw in File.ReadAllLines(path))
            {
                var line = raw.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                }
                else if (equals > 0 && string.Equals(current, section, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(line.Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(equals + 1).Trim();
                }
            }
            return null;
        }
    }
}

namespace Rage.Attributes
{
    /// <summary>Marks the assembly that the hook loads as a plugin, under its name.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class PluginAttribute : Attribute
    {
        public PluginAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
