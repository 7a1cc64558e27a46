/*
 * Serializable record for one chord as stored in XML. The Chord constructor parses its
 * space-separated fretPositions string.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace Torvotor.Guitar{
	[System.Serializable]
	public class ChordXmlData {
		public string keynote;
		public string name;
		public string fretPositions;
		public int derivation;
		public string fingersPositions;
	}
}
