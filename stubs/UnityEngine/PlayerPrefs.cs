// Stand-in of the Unity engine's PlayerPrefs: kept in a file of their own beside, not inside, persistentDataPath,
// written on Save, on Application.Quit and when the process ends.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;

        static PlayerPrefs()
        {
            System.AppDomain.CurrentDomain.ProcessExit += (sender, e) => { if (_values != null) Save(); };
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.DataRoot, "playerprefs.xml"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                    Load();
                return _values;
            }
        }

        internal static void Load()
        {
            _values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
                return;
            foreach (var e in XDocument.Load(FilePath).Root.Elements())
            {
                var key = e.Attribute("key").Value;
                switch (e.Name.LocalName)
                {
                    case "int": _values[key] = int.Parse(e.Value, CultureInfo.InvariantCulture); break;
                    case "float": _values[key] = float.Parse(e.Value, CultureInfo.InvariantCulture); break;
                    default: _values[key] = e.Value; break;
                }
            }
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var root = new XElement("prefs", Values.Select(kv => new XElement(
                kv.Value is int ? "int" : kv.Value is float ? "float" : "string",
                new XAttribute("key", kv.Key),
                kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : kv.Value.ToString())));
            new XDocument(root).Save(FilePath);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            if (File.Exists(FilePath))
                File.Delete(FilePath);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue;
        }

    }
}
