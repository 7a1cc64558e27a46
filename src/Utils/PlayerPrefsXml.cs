using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace Torvotor.Utils
{
    /// <summary>
    /// Keeps an object as XML in one PlayerPrefs string (the game's settings, the metronome's, the user's chords).
    /// </summary>
    public static class PlayerPrefsXml
    {
        public static void Save<T>(string key, T value)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, value);
                PlayerPrefs.SetString(key, writer.ToString());
            }
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The object stored under the key; null when there is none or it cannot be read.
        /// </summary>
        public static T Load<T>(string key) where T : class
        {
            if (!PlayerPrefs.HasKey(key))
            {
                return null;
            }
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                using (StringReader reader = new StringReader(PlayerPrefs.GetString(key)))
                {
                    return serializer.Deserialize(reader) as T;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
