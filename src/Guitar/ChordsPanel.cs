/*
 * Lays out the user's saved chords as up to twelve buttons in one or two columns, tracks which
 * button is selected, and mirrors that selection into the chords manager's ActiveChord. The
 * library key note and chord name live in properties that raise the static OnLibaryChordChange
 * event when either changes, and once more in Start. A child library panel holds key and name
 * lists, and its Add and Delete buttons go through ButtonClickAction to the manager before
 * RefreshPanelView lays the buttons out again. Awake must run before Start and any click handler,
 * because it caches every component they use.
 */
using UnityEngine;
using Torvotor.Guitar;
using Torvotor.NorbeNix;
using Torvotor.Utils;

namespace Torvotor.Guitar
{
	public class ChordsPanel : MonoBehaviour, IPopUpInterface
	{
		/// <summary>
		/// Every raise in this class passes only the key note and chord name, so handlers always
		/// receive derivation as "1".
		/// </summary>
		public delegate void LibaryChordChange(string keyNote, string chordName, string derivation = "1");
		public static event LibaryChordChange OnLibaryChordChange;
		
		public const string DEFAULT_LIBRARY_KEYNOTE = "C";
		public const int MAX_CHORD_BUTTONS_COUNT = 12;
		
		private ChordButton[] chordButtons;
		private ScreenRelativePosition screenRelativePosition;
		private ChordsManager chordsManager;
		
		private GameObject chordsLibraryPanel;
		
		private ChordButton activeChordButton;
		
		public const float buttonsDistance = 1.735f;
		public const float firstLineXPosition = 1.4f;
		public const float secondLineXPosition = 3.4f;
		public const float oneLineMargin = 2.5f;
		public const float twoLinesMargin = 4.4f ;
		
		private string libaryKeyNote;
		private string libaryChordName;
		
		/// <summary>
		/// The getter falls back to "C" when the field is null or empty. The setter raises the
		/// event only on a real change, and passes the getters' results so that listeners never see
		/// a null key note.
		/// </summary>
		public string LibaryKeyNote
		{
			get
			{
				if (libaryKeyNote != null && libaryKeyNote != string.Empty)
				{
					return libaryKeyNote;
				}
				return DEFAULT_LIBRARY_KEYNOTE;
			}
			
			set
			{
				if (libaryKeyNote != value)
				{
					libaryKeyNote = value ;
					
					if (OnLibaryChordChange != null) 
					{
						OnLibaryChordChange(LibaryKeyNote, LibaryChordName);
					}
				}
			}
		}

		/// <summary>
		/// The getter never returns null, because an unset name reads as an empty string.
		/// </summary>
		public string LibaryChordName
		{
			get
			{
				if (libaryChordName != null)
				{
					return libaryChordName;
				}
				return string.Empty;
			}
			
			set
			{
				if (libaryChordName != value)
				{
					libaryChordName = value ;
					
					if (OnLibaryChordChange != null) 
					{
						OnLibaryChordChange(LibaryKeyNote, LibaryChordName);
					}
				}
			}
		}
		
		private ChordLibraryUIList keysLibraryList;
		private ChordLibraryUIList namesLibraryList;
		
		void Awake()
		{
			screenRelativePosition = GetComponent<ScreenRelativePosition>();
			chordButtons = GetComponentsInChildren<ChordButton>() ;
			chordsManager = GameManager.Instance.ChordsManager;
			
			chordsLibraryPanel = transform.Find("ChordsLibraryPanel").gameObject ;
			chordsLibraryPanel.SetActive(false);
			
			keysLibraryList = chordsLibraryPanel.transform.Find("KeysLibraryList").GetComponent<ChordLibraryUIList>();
			namesLibraryList =  chordsLibraryPanel.transform.Find("NamesLibraryList").GetComponent<ChordLibraryUIList>();
		}
		
		/// <summary>
		/// Add is tried only when both lists have an active selection. The view is refreshed after
		/// every Add click, whether or not a chord was added.
		/// </summary>
		public void ButtonClickAction(ChordLibraryEditButton chordEditLibraryButton)
		{
			switch (chordEditLibraryButton.buttonType)
			{
				case ChordLibraryEditButton.ButtonTypes.Add:
					if (keysLibraryList.IsActiveButton() && 
					    namesLibraryList.IsActiveButton() && 
					    chordsManager.TryAddUserChord(keysLibraryList.ActiveButtonValue(), namesLibraryList.ActiveButtonValue())
					    )
					{
						RefreshPanelView();
					}
					RefreshPanelView();
					break;
				case ChordLibraryEditButton.ButtonTypes.Delete:
					// On a successful removal the selection is cleared both here and in the
					// manager before the layout is rebuilt, so the removed chord cannot be marked
					// active again. Having no selection, or a refused removal, goes to the
					// manager's failure handler.
					if (activeChordButton != null && chordsManager.RemoveUserChord(activeChordButton.Chord)) 
					{
						activeChordButton.state = UIBaseButton.BUTTON_STATE.NORMAL;
						activeChordButton = null;
						chordsManager.ActiveChord = null;
						RefreshPanelView() ;
					}
					else
					{
						chordsManager.FailRemoveUserChord();
					}
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// The button's state is read as already toggled. ENABLE means it was just selected, so any
		/// previous button is reset. Any other state clears the selection only when this button was
		/// the active one.
		/// </summary>
		public void ButtonClickAction(ChordButton chordButton)
		{
			if (chordButton.state == UIBaseButton.BUTTON_STATE.ENABLE)
			{
				if (activeChordButton != null && activeChordButton != chordButton)
				{
					activeChordButton.state = UIBaseButton.BUTTON_STATE.NORMAL;
				}
				activeChordButton = chordButton;
				
				if (GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.ChordModeChordsSlideSounds))
				{
					GameManager.Instance.GuitarAudioManager.PlayChordButtonSlide();
				}
			}
			else if (activeChordButton == chordButton)
			{
				activeChordButton = null;
			}
			
			if (activeChordButton != null)
			{
				chordsManager.ActiveChord = activeChordButton.Chord;
			}
			else
			{
				chordsManager.ActiveChord = null;
			}
		}
		
		private void Start()
		{
			RefreshPanelView();
			
			if (OnLibaryChordChange != null)
			{
				OnLibaryChordChange(LibaryKeyNote,LibaryChordName); //initial chord
			}
		}
		
		/// <summary>
		/// With more than six user chords, the two-line margin is used. Each button gets y =
		/// (counter % 6 - 2.5) * 1.735, for example -4.3375 for index 0 and 4.3375 for index 5.
		/// Index 7 gives -2.6025, at x 3.4 in the second column.
		/// </summary>
		private void RefreshPanelView()
		{
			int buttonCounter = 0;
			
			int buttonsUserCount = chordsManager.UserChords.Count;
			
			// At least one ChordButton child must exist, because its position is the template for
			// the others.
			Vector3 buttonPosition = chordButtons[0].transform.localPosition;
			buttonPosition.x = ChordsPanel.firstLineXPosition;
			
			if (buttonsUserCount > 6)
			{
				screenRelativePosition.verticalMargin = ChordsPanel.twoLinesMargin;
			}
			else
			{
				screenRelativePosition.verticalMargin = ChordsPanel.oneLineMargin;
			}
			
			foreach (ChordButton chordButton in chordButtons)
			{
				if (buttonsUserCount > buttonCounter)
				{
					chordButton.gameObject.SetActive(true);
					
					chordButton.id = buttonCounter;
					chordButton.Chord = chordsManager.UserChords[buttonCounter];
					
					// Only the button that matches the manager's ActiveChord is set to ENABLE.
					// Other buttons keep their current state.
					if (chordButton.Chord == chordsManager.ActiveChord) 
					{
						chordButton.state = UIBaseButton.BUTTON_STATE.ENABLE;
						activeChordButton = chordButton;
					}
					
					buttonPosition.y = (buttonCounter % 6 - oneLineMargin) * ChordsPanel.buttonsDistance;
					
					if (buttonCounter >= 6)
					{
						buttonPosition.x = ChordsPanel.secondLineXPosition;
					}
					chordButton.gameObject.transform.localPosition = buttonPosition;
				}
				else
				{
					chordButton.gameObject.SetActive(false);
				}
				
				buttonCounter++;
				// Layout stops after twelve buttons, even when there are more child buttons.
				if (buttonCounter == MAX_CHORD_BUTTONS_COUNT)
				{
					break;
				}
			}
		}
		
		/// <summary>
		/// Selects the visible button whose chord matches the library key note and name, and
		/// returns true. When none matches, any selection is cleared and false is returned.
		/// </summary>
		public bool TrySelectChordButton()
		{
			foreach (ChordButton chordButton in chordButtons)
			{
				if (chordButton.Chord != null && chordButton.gameObject.activeSelf)
				{
					if (chordButton.Chord.Keynote == LibaryKeyNote && chordButton.Chord.Name == LibaryChordName)
					{
						if (activeChordButton != null && activeChordButton != chordButton)
						{
							activeChordButton.state = UIBaseButton.BUTTON_STATE.NORMAL;
						}
						activeChordButton = chordButton;
						chordButton.state = UIBaseButton.BUTTON_STATE.ENABLE;
						
						chordsManager.ActiveChord = activeChordButton.Chord;
						return true;
					}
				}
			}
			
			if (activeChordButton != null)
			{
				activeChordButton.state = UIBaseButton.BUTTON_STATE.NORMAL;
				activeChordButton = null;
				
				chordsManager.ActiveChord = null;
			}
			return false;
		}
		
		#region IPopupInterface implementation
		public void Show ()
		{
			chordsLibraryPanel.SetActive(true);
			keysLibraryList.UpdateChord();
			namesLibraryList.UpdateChord();
		}
		
		public void Close ()
		{
			chordsLibraryPanel.SetActive(false);
		}
		
		/// <summary>
		/// This reads false whenever this panel itself is inactive, even if the library panel's own
		/// flag is set.
		/// </summary>
		public bool IsOpen ()
		{
			return chordsLibraryPanel.activeInHierarchy;
		}
		
		public void ButtonTextClick (string name)
		{}
		#endregion
	}
}
