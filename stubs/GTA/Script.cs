// Stand-in for the game's .NET script hook (namespace GTA), a host these machines lack: only the
// members that TimeMod calls, plus RaiseTick and RaiseKeyDown for whatever plays the game's part.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace GTA
{
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class KeyEventArgs : EventArgs
    {
        public KeyEventArgs(Keys key)
        {
            Key = key;
        }

        public Keys Key { get; private set; }
    }

    /// <summary>
    /// The game's side: the time scale it runs at, and the screen, here standard output.
    /// </summary>
    public static class Game
    {
        public static float TimeScale { get; set; }

        public static void DisplayText(string text)
        {
            Console.WriteLine(text);
        }

        public static void DisplayText(string text, int duration)
        {
            DisplayText(text);
        }
    }

    /// <summary>
    /// A script the game loads; its settings file is the .ini named after its assembly, beside it
    /// (CodeBase, since a test runner may load a shadow copy).
    /// </summary>
    public class Script
    {
        public Script()
        {
            Settings = new SettingsFile(Path.ChangeExtension(new Uri(GetType().Assembly.CodeBase).LocalPath, ".ini"));
        }

        public int Interval { get; set; }
        public SettingsFile Settings { get; private set; }
        public event EventHandler Tick;
        public event KeyEventHandler KeyDown;

        public void RaiseTick()
        {
            if (Tick != null)
                Tick(this, EventArgs.Empty);
        }

        public void RaiseKeyDown(Keys key)
        {
            if (KeyDown != null)
                KeyDown(this, new KeyEventArgs(key));
        }
    }

    /// <summary>
    /// An .ini file of [section] headers and name=value lines; a missing file or entry gives the default.
    /// </summary>
    public class SettingsFile
    {
        public SettingsFile(string path)
        {
            if (!File.Exists(path))
                return;
            string section = "";
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                    section = line.Substring(1, line.Length - 2).Trim();
                else if (equals > 0)
                    values[section + "/" + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
        }

        public Keys GetValueKey(string name, string category, Keys defaultValue)
        {
            string text;
            Keys key;
            return values.TryGetValue(category + "/" + name, out text) && Enum.TryParse(text, true, out key) ? key : defaultValue;
        }

        public float GetValueFloat(string name, string category, float defaultValue)
        {
            string text;
            float value;
            return values.TryGetValue(category + "/" + name, out text)
                && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }
}
