/*
 * Carries a pair of integer indices, a string and a fret, through plain get/set properties.
 * ToString prints them, so string 2 and fret 5 give "stringIndex: 2, fretIndex: 5".
 */
using UnityEngine;

namespace Torvotor.Guitar
{
	public class FretTouchResult
	{
		private int stringIndex;

		public int StringIndex {
			get {
				return stringIndex;
			}
			set {
				stringIndex = value;
			}
		}

		private int fretIndex;

		public int FretIndex {
			get {
				return fretIndex;
			}
			set {
				fretIndex = value;
			}
		}

        private Chord chord;

        #region ToString

        public override string ToString()
        {
            return "stringIndex: " + stringIndex + ", fretIndex: " + fretIndex;
        }
        #endregion
    }
}
