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
    }

}
