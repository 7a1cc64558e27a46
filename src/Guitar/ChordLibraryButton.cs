/*
 * One entry of a chord library list, tagged as a keynote, name or derivation button. It stores its
 * value and mirrors it into a child Text label. Clicks go to the nearest parent
 * ChordLibraryUIList; both the list and the label are found lazily on first use rather than in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using Torvotor.NorbeNix;
using Torvotor.Guitar;
using TouchScript.Hit;

namespace Torvotor.Guitar{
	public class ChordLibraryButton : UIButtonState {
		public enum ButtonTypes {KeyNote, Name, Derivation};

		public ButtonTypes buttonType;
		private ChordLibraryUIList chordLibraryUIList;
		private string textValue;
		private Text text;

		public string TextValue{
			get{
				return textValue;
			}

			set{
				textValue = value;
				Text.text = value;
			}
		}

		ChordLibraryUIList ChordLibraryUIList{
			get{
				if(!chordLibraryUIList){
					chordLibraryUIList = GetComponentInParent<ChordLibraryUIList>();
				}
				return chordLibraryUIList;
			}
		}

		public Text Text{
			get{
				if(!text){
					text = GetComponentInChildren<Text>();
				}
				return text;
			}
		}

		public override void Awake () {
			base.Awake ();
		}

		protected override void ButtonClick ()
		{
			base.ButtonClick ();
			ChordLibraryUIList.ButtonClickAction(this);
		}

		/// <summary>
		/// Fires the click on touch-down instead of on release. If the button sits in a list, that
		/// list's scrolling is blocked for this touch first. A disabled button still blocks
		/// scrolling but does not click.
		/// </summary>
		public override void TouchDown(ITouchHit2D touch){
			StopAllCoroutines();
			if(list != null){
				wasTouched = true;
				list.BlockListMoving(touch);
				listCanMove = false;
			}
			if(_currentState != BUTTON_STATE.DISABLE){
				ButtonClick();
			}
		}
	}
}
