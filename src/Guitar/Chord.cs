/*
 * Builds a guitar chord from one XML record. The constructor splits the space-separated fret
 * string into six integers: "X" or "x" becomes INACTIVE_STRING, and numbers outside 0–24 or
 * unparsable tokens become PARSE_ERROR. The chord then exposes a display name, an identifier
 * joining keynote, name and derivation with semicolons, and the lowest non-negative fret, which is
 * computed lazily on first read.
 */
using UnityEngine;
using System;
using Torvotor.Utils.Localization;

namespace Torvotor.Guitar {
	public class Chord {

		public const int EMPTY_STRING = 0;
		public const int INACTIVE_STRING = -1;
		public const int PARSE_ERROR = -10;

		private string keynote;
		private string name;
		private int[] fretPositions = new int[6];
		private int[] fingersPositions = new int[6];
		private int derivation = 1;
		/// <summary>
		/// PARSE_ERROR doubles as the "not yet computed" marker that FirstFretIndex checks.
		/// </summary>
		private int firstFretIndex = PARSE_ERROR;

		public Chord(ChordXmlData data){
			this.name = data.name;
			this.keynote = data.keynote;
			this.derivation = data.derivation;
			char[] delimiterChars = { ' '};
			string[] frets = data.fretPositions.Split(delimiterChars);
			// Splitting is on single spaces, so a doubled space adds an empty token and changes
			// the count. With any count other than six, every position keeps the array default 0
			// (EMPTY_STRING). For example, "x 3 2 0 1 0" gives -1, 3, 2, 0, 1, 0.
			if(frets.Length == 6){
				for (int i = 0; i < 6; i++) {
					if(!Int32.TryParse(frets[i], out fretPositions[i])){
						if(frets[i] == "X" || frets[i] == "x"){
							fretPositions[i] = INACTIVE_STRING;
						} else {
							Debug.LogError("Error in parsing xmlData (fretPositions)");
							fretPositions[i] = PARSE_ERROR;
						}
					} else {
						// Numeric tokens must lie in 0–24. A literal "-1" is rejected, so only X
						// marks a string as inactive.
						if(fretPositions[i] <= INACTIVE_STRING || fretPositions[i] >= 25){
							Debug.LogError("Error in parsing string to int in ChordXmlData (fretPositions)");
							fretPositions[i] = PARSE_ERROR;
						}
					}
				}
			}
		}

		public Chord(){}

		public string FullName{
			get{ 
				return Keynote+Name;
			}
		}

		public string Id{
			get{ 
				return keynote+";"+name+";"+derivation;
			}
		}

		public int FirstFretIndex{
			get{
				if(firstFretIndex == PARSE_ERROR){
					// Starts from 23 as a ceiling and ignores negative markers. For -1, 3, 2, 0,
					// 1, 0 the result is 0; if every string is negative, it stays 23.
					firstFretIndex = 23;
					foreach(int i in fretPositions){
						if(i >= 0 && i < firstFretIndex) firstFretIndex = i;
					}
				}
				return firstFretIndex;
			}
		}

		public string Keynote{
			get{ 
				return keynote;
			}
		}

		public string Name{
			get{ 
				return name;
			}
		}

		public int[] FretPositions{
			get{ 
				return fretPositions;
			}
		}

		public int[] FingersPositions{
			get{ 
				return fingersPositions;
			}
		}

		public int Derivation{
			get{ 
				return derivation;
			}
		}
	}
}
