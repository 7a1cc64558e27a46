/*
 * Looks texts up by key in a table that is filled on the first lookup from an XML text asset
 * chosen by the current language setting. A single lazily created instance serves LocalizedString.
 * If the asset is missing, the table stays empty and every key comes back unchanged.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Torvotor.Guitar;
using UnityEngine;

namespace Torvotor.Utils.Localization
{
    /// <summary>
    /// The game's texts in the settings' language, read once from Resources/Localization/&lt;language&gt;:
    /// &lt;Strings&gt;&lt;String key="..."&gt;text&lt;/String&gt;...&lt;/Strings&gt;
    /// </summary>
    public class LocalizationManager
    {
        private const string ResourcesFolder = "Localization/";

        private static LocalizationManager instance;
        public static LocalizationManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LocalizationManager();
                }
                return instance;
            }
        }

        private Dictionary<string, string> strings;

        /// <summary>
        /// The text of the key; an unknown key gives the key itself.
        /// </summary>
        public string GetStringFromResources(string key)
        {
            if (strings == null)
            {
                // The language is read only at this first load, so a later language change does
                // not refresh the table.
                LoadStrings();
            }
            string text;
            if (key != null && strings.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }

        private void LoadStrings()
        {
            strings = new Dictionary<string, string>();
            SystemLanguage language = GameManager.Instance.Settings.currentLanguage;
            // The resource path is the folder plus the enum name, for example
            // Localization/English.
            TextAsset textAsset = Resources.Load<TextAsset>(ResourcesFolder + language);
            if (textAsset == null)
            {
                Debug.LogWarning("No texts for " + language);
                return;
            }
            foreach (XElement element in XDocument.Parse(textAsset.text).Root.Elements("String"))
            {
                // A repeated key keeps its last text. A String element without a key attribute
                // casts to null, and the indexer throws on a null key.
                strings[(string)element.Attribute("key")] = element.Value;
            }
        }
    }
}
