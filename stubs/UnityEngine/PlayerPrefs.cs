// Stand-in for Unity's UnityEngine.PlayerPrefs: typed key/value settings kept in a small XML file at
// Engine.PlayerPrefsPath, read on first use and written by Save() (and when the application quits).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static Dictionary<string, object> Values
        {
            get
            {
                // Reloading when Engine.PlayerPrefsPath changes drops any values set but not yet
                // saved; Unity's PlayerPrefs has no such path to switch.
                if (values == null || loadedFrom != Engine.PlayerPrefsPath)
                {
                    Load();
                }
                return values;
            }
        }

        private static void Load()
        {
            values = new Dictionary<string, object>();
            loadedFrom = Engine.PlayerPrefsPath;
            if (!File.Exists(loadedFrom))
            {
                return;
            }
            try
            {
                foreach (XElement pref in XDocument.Load(loadedFrom).Root.Elements("pref"))
                {
                    string key = (string)pref.Attribute("key");
                    string type = (string)pref.Attribute("type");
                    if (key == null)
                    {
                        continue;
                    }
                    if (type == "int")
                    {
                        values[key] = int.Parse(pref.Value, CultureInfo.InvariantCulture);
                    }
                    else if (type == "float")
                    {
                        values[key] = float.Parse(pref.Value, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        values[key] = pref.Value;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: cannot read " + loadedFrom + ": " + e.Message);
            }
        }

        public static void Save()
        {
            if (values == null)
            {
                return;
            }
            XElement root = new XElement("PlayerPrefs");
            foreach (KeyValuePair<string, object> pair in values)
            {
                string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                string text = pair.Value is float
                    ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture)
                    : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                root.Add(new XElement("pref", new XAttribute("key", pair.Key), new XAttribute("type", type), text));
            }
            string folder = Path.GetDirectoryName(loadedFrom);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            new XDocument(root).Save(loadedFrom);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? "";
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }
    }
}
