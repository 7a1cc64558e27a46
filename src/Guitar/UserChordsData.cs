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
			Torvotor.Utils.PlayerPrefsXml.Save(key, this);
		}

		/// <summary>
		/// Reads the data stored under the key; null when there is none or it cannot be read.
		/// </summary>
		public static UserChordsData LoadFromPlayerPrefs(string key)
		{
			return Torvotor.Utils.PlayerPrefsXml.Load<UserChordsData>(key);
		}
    }

}
