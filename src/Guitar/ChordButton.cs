/*
 * Button that shows its chord's full name and passes itself to the enclosing ChordsPanel when
 * clicked. The label and the panel are looked up in Awake, so setting Chord before Awake has run
 * fails on the null label.
 */
using UnityEngine;
using UnityEngine.UI;
using Torvotor.NorbeNix;
using Torvotor.Guitar;


namespace Torvotor.Guitar{
	public class ChordButton : UIButtonState {
		[HideInInspector]public int id;
		private Chord currentChord;
		private Text text;
		private ChordsPanel chordsPanel;

		public override void Awake () {
			base.Awake ();
			text = GetComponentInChildren<Text>();
			chordsPanel = GetComponentInParent<ChordsPanel>();
		}

		protected override void ButtonClick ()
		{
			base.ButtonClick ();
			chordsPanel.ButtonClickAction(this);
		}

		public Chord Chord{
			get{
				return currentChord;
			}

			set{
				currentChord = value;
				this.text.text = currentChord.FullName;
			}
		}
	}
}
