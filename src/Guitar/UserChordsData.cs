using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Torvotor.Guitar
{
	[Serializable]
    public class UserChordsData
    {
		public List<string> chordsIdsList;
		public string activeChordId;

		/// <summary>
		/// Stores the data as XML in PlayerPrefs under the key.
		/// </summary>
		public void SaveToPlayerPrefs(string key)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(UserChordsData));
			using (System.IO.StringWriter writer = new System.IO.StringWriter())
			{
				serializer.Serialize(writer, this);
				UnityEngine.PlayerPrefs.SetString(key, writer.ToString());
			}
			UnityEngine.PlayerPrefs.Save();
		}

		/// <summary>
		/// Reads the data stored under the key; null when there is none or it cannot be read.
		/// </summary>
		public static UserChordsData LoadFromPlayerPrefs(string key)
		{
			if (!UnityEngine.PlayerPrefs.HasKey(key))
			{
				return null;
			}
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(UserChordsData));
				using (System.IO.StringReader reader = new System.IO.StringReader(UnityEngine.PlayerPrefs.GetString(key)))
				{
					return serializer.Deserialize(reader) as UserChordsData;
				}
			}
			catch (Exception)
			{
				return null;
			}
		}
    }

}
