/*
 * Scrollable list of library buttons showing either all keynotes or the chord names for the
 * panel's current keynote. Awake clones the single template child once per string from
 * ChordsManager. Refresh then marks as ENABLE the button whose value matches the panel's selected
 * keynote or name. Clicking a different button writes its value into the ChordsPanel,
 * re-highlights, and asks the panel to select a matching chord. While enabled, the list also
 * follows the manager's active chord through OnActiveChordChange.
 */
using UnityEngine;
using Torvotor.NorbeNix;
using Torvotor.Guitar;

namespace Torvotor.Guitar{
	public class ChordLibraryUIList : UIListView {

		public enum ListTypes {KeyNote, Name};
		public ListTypes listType;

		ChordsManager chordsManager;
		ChordLibraryButton chordLibaryButton;
		ChordLibraryButton[] chordLibaryButtons;
		ChordsPanel chordsPanel;
		Transform buttonsParent;
		Vector3 buttonsInitPosition;
		ChordLibraryButton activeLibaryButton;
		string[] buttonsStrings;


		public override void Awake () {
			// The base list sets up at Start. InitLibraryButtons runs before base.Awake, so the
			// buttons already exist by then.
			this.setupListAt = UIBaseListView.SetupListAt.Start;
			chordsManager = GameManager.Instance.ChordsManager;
			chordLibaryButton = GetComponentInChildren<ChordLibraryButton>();
			chordsPanel = GetComponentInParent<ChordsPanel>();
			InitLibraryButtons();
			base.Awake ();
		}

		public override void OnEnable(){
			base.OnEnable();
			ChordsManager.OnActiveChordChange += UpdateChord;
		}

		public override void OnDisable(){
			base.OnDisable();
			ChordsManager.OnActiveChordChange -= UpdateChord;
		}

		public bool IsActiveButton(){
			return !(activeLibaryButton == null);
		}

		/// <summary>
		/// Returns null when the last Refresh matched no button.
		/// </summary>
		public string ActiveButtonValue(){
			if(IsActiveButton()){
				return activeLibaryButton.TextValue;
			} else {
				return null;
			}
		}

		/// <summary>
		/// The template button becomes element 0. Each later copy is instantiated from the previous
		/// copy, placed at the template's position and reparented under the same parent; 12
		/// keynotes give the template plus 11 copies. At least one string is required, or index 0
		/// throws. The name list uses chordsPanel.LibaryKeyNote as it stands at Awake.
		/// </summary>
		void InitLibraryButtons(){
			if(listType == ListTypes.KeyNote){
				buttonsStrings = chordsManager.GetKeyNotesArray();
			} else {
				buttonsStrings = chordsManager.GetChordNamesArray(chordsPanel.LibaryKeyNote);
			}
			chordLibaryButtons = new ChordLibraryButton[buttonsStrings.Length];
			chordLibaryButtons[0] = this.chordLibaryButton;
			buttonsParent = chordLibaryButton.transform.parent;
			buttonsInitPosition = chordLibaryButton.transform.position;
			chordLibaryButton.TextValue = buttonsStrings[0];
			for(int i = 1; i<buttonsStrings.Length; i++){
				chordLibaryButton = Instantiate(chordLibaryButton) as ChordLibraryButton;
				chordLibaryButton.transform.position = buttonsInitPosition;
				chordLibaryButton.name = "LibButton";
				chordLibaryButton.transform.parent = buttonsParent;
				chordLibaryButton.TextValue = buttonsStrings[i];
				chordLibaryButtons[i] = chordLibaryButton;
			}
		}

		/// <summary>
		/// Derivation buttons match neither branch and do nothing here.
		/// </summary>
		public void ButtonClickAction(ChordLibraryButton chordLibraryButton){
			if(chordLibraryButton.buttonType == ChordLibraryButton.ButtonTypes.Name){
				NameTypeClick(chordLibraryButton);
			} else if(chordLibraryButton.buttonType == ChordLibraryButton.ButtonTypes.KeyNote){
				KeyNoteTypeClick(chordLibraryButton);
			}
		}

		void KeyNoteTypeClick(ChordLibraryButton chordLibraryButton){	
			// Clicking the already highlighted button does nothing. Otherwise the panel value is
			// set before Refresh, so the clicked button is the one highlighted.
			if(activeLibaryButton != chordLibraryButton){
				chordsPanel.LibaryKeyNote = chordLibraryButton.TextValue;
				Refresh();
				chordsPanel.TrySelectChordButton();
			}
		}

		void NameTypeClick(ChordLibraryButton chordLibraryButton){
			if(activeLibaryButton != chordLibraryButton){
				chordsPanel.LibaryChordName = chordLibraryButton.TextValue;
				Refresh();
				chordsPanel.TrySelectChordButton();
			}
		}

		/// <summary>
		/// Clears the active button, then highlights each button whose value equals the panel's
		/// current keynote or name. With duplicate values the last match becomes active; with no
		/// match, ActiveButtonValue returns null.
		/// </summary>
		public void Refresh(){
			activeLibaryButton = null;
			if(listType == ListTypes.KeyNote){
				foreach(ChordLibraryButton button in chordLibaryButtons){
					if(button.TextValue == chordsPanel.LibaryKeyNote){
						button.state = UIBaseButton.BUTTON_STATE.ENABLE;
						activeLibaryButton = button;
					} else {
						button.state = UIBaseButton.BUTTON_STATE.NORMAL;
					}
				}
			} else if(listType == ListTypes.Name){
				foreach(ChordLibraryButton button in chordLibaryButtons){
					if(button.TextValue == chordsPanel.LibaryChordName){
						button.state = UIBaseButton.BUTTON_STATE.ENABLE;
						activeLibaryButton = button;
					} else {
						button.state = UIBaseButton.BUTTON_STATE.NORMAL;
					}
				}
			}
		}

		/// <summary>
		/// With an active chord, copies its keynote or name into the panel before refreshing.
		/// Without one, it only refreshes against the panel's existing value.
		/// </summary>
		public void UpdateChord(){
			if(GameManager.Instance.ChordsManager.ActiveChord != null ){
				if(listType == ListTypes.KeyNote){
					chordsPanel.LibaryKeyNote = GameManager.Instance.ChordsManager.ActiveChord.Keynote;
				} else if(listType == ListTypes.Name){
					chordsPanel.LibaryChordName = GameManager.Instance.ChordsManager.ActiveChord.Name;
				}
			}
			Refresh();
		}
	}
}
