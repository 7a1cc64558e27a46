/*
 * Serializable record of one XML strumming definition: id, metrum and raw timing strings.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Torvotor.Guitar
{
	[Serializable]
	public class StrummingXmlData
	{
		public int id;
		public int metrum;
		public List<string> stringTiming;
	}
}
