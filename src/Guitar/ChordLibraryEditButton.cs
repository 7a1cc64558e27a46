/*
 * Add or Delete button for the chord library. The parent ChordsPanel is looked up before base
 * Awake runs, and each click hands this button to it.
 */
using UnityEngine;
using UnityEngine.UI;
using Torvotor.NorbeNix;

namespace Torvotor.Guitar{
	public class ChordLibraryEditButton : UIButtonClick {
		public enum ButtonTypes {Add, Delete };

		public ButtonTypes buttonType;
		private ChordsPanel chordsPanel;

		public override void Awake () {
			chordsPanel = GetComponentInParent<ChordsPanel>();
			base.Awake ();
		}

		protected override void ButtonClick ()
		{
			base.ButtonClick ();
			chordsPanel.ButtonClickAction(this);
		}
	}
}
