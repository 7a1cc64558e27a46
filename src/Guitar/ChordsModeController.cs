/*
 * Drives chord-mode playing. It keeps the active chord as per-string fret results and turns string
 * touches into sound, string animation and a shared play event. Awake builds two six-entry result
 * arrays and caches the scene's strings with fixed touch points. Start and each active-chord
 * change fill the arrays through UpdateChord: fretResultArray keeps each string's own fret, and
 * fingeringResultArray is a regrouped copy that PlayStringFingering reads. Every play path raises
 * the static OnPlayString event before it asks the audio manager to sound the note and the string
 * to animate. Settings refreshes re-subscribe the vibration and note-name handlers to that event,
 * and OnDisable drops every subscription.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Torvotor;
using Torvotor.Utils;

namespace Torvotor.Guitar
{
	public class ChordsModeController : MonoBehaviour
	{
		/// <summary>
		/// Receives the touch position and the fret result being played. The event is static, so
		/// subscribers hear plays from any controller instance.
		/// </summary>
		public delegate void PlayStringAction( Vector3 touchPos, FretTouchResult fret);
		public static event PlayStringAction OnPlayString;

		/// <summary>
		/// Shared fret-0 result whose StringIndex is overwritten before each use, so a muted string
		/// (fret below zero) sounds open when it is played anyway.
		/// </summary>
		private FretTouchResult                 fretEmptyString;
		/// <summary>
		/// Chord fret per string, index 0 to 5. A fret of -1 marks a muted string and 0 an open
		/// one.
		/// </summary>
		private FretTouchResult[]               fretResultArray = new FretTouchResult[6];
		/// <summary>
		/// Same six entries, regrouped by UpdateChord so that around muted strings they take other
		/// strings' fret and StringIndex.
		/// </summary>
		private FretTouchResult[]               fingeringResultArray = new FretTouchResult[6];
		private GuitarString[]                  strings;
		private Vector3[]                       stringsTouchPos;
		private ChordsManager                   chordsManager;
		private GuitarAudioManager              guitarAudioManager;
		private ChordModeGUIManager             chordModeGuiManager;
		private FretNameInfo                    fretNameInfo;
		private FretNameInfo                    spawnedFretNameInfo;

		private bool                            vibrationsEnabled;
		private bool                            soundNamesEnabled;

		#region MonoBehaviours
		/// <summary>
		/// Awake runs before OnEnable, so the arrays, strings and managers exist when
		/// RefreshSettings subscribes handlers. fretNameInfo is only set later, in Start.
		/// </summary>
		private void Awake()
		{
			InitResultArrays();
			InitStrings();

			fretEmptyString = new FretTouchResult();
			fretEmptyString.FretIndex = 0;
			
			chordsManager = GameManager.Instance.ChordsManager;
			guitarAudioManager = GameManager.Instance.GuitarAudioManager;
			chordModeGuiManager = FindObjectOfType<ChordModeGUIManager>();
		}

		private void Start()
		{
			UpdateChord();
			fretNameInfo = FindObjectOfType<GuitarModel>().fretNameInfo;
		}

		public void RefreshSettings()
		{
			vibrationsEnabled = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.Vibrations);
			soundNamesEnabled = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.FretSoundNames);

			// Removing a handler before conditionally adding it keeps each handler subscribed at
			// most once, however often settings refresh. Removing an absent handler does nothing.
			OnPlayString -= this.SpawnFretInfo;
			if (soundNamesEnabled)
				OnPlayString += this.SpawnFretInfo;
			
			OnPlayString -= this.VibrateDevice;
			if (vibrationsEnabled)
				OnPlayString += this.VibrateDevice;
		}
		#endregion

		public void UpdateChord()
		{
			if (chordsManager.ActiveChord != null)
			{
				int[] chordConfiguration = chordsManager.ActiveChord.FretPositions;

				for (int i = 0; i < chordConfiguration.Length; i++)
				{
					// Chord positions are read in reverse: with six entries, result 0 takes
					// position 5 and result 5 takes position 0. The loop expects exactly six
					// positions, matching both arrays.
					fretResultArray[i].FretIndex = chordConfiguration[5 - i];
					fingeringResultArray[i].FretIndex = fretResultArray[i].FretIndex;
					fingeringResultArray[i].StringIndex = fretResultArray[i].StringIndex;
				}
				
				//Remove Upper Spaces if any

				int spacesOnTop = 2;
				// Scans results 2, 1, 0 (Length - 4 is 2 for six strings) and stops at the first
				// muted one. Example: if result 1 is muted, the inner loop copies results 4, 3 and
				// 2 into fingering 2, 1 and 0, and spacesOnTop becomes 4.
				for (int i = chordConfiguration.Length - 4; i >= 0; i--)
				{
					if (fingeringResultArray[i].FretIndex == -1)
					{//if there is a nut free string shift all higher strings down so they are nicely grouped
						for (int j = chordConfiguration.Length - 4; j >= 0; j--)
						{
							fingeringResultArray[j].FretIndex = fretResultArray[j + i + 1].FretIndex;
							fingeringResultArray[j].StringIndex = fretResultArray[j + i + 1].StringIndex;
						}

						spacesOnTop = 2 + i + 1;
						break;
					}
				}

				bool spacesOnBottom = false;

				// Finds the first muted result among 3 to 5. value counts from the end, so a muted
				// result 5 gives 1, result 4 gives 2 and result 3 gives 3. Each case overwrites
				// fingering 4 and 5 with lower results. In case 1, fingering 4 changes only when
				// no muted string was found in 0 to 2.
				for (int i = 3; i < fretResultArray.Length; i++)
				{
					if (fretResultArray[i].FretIndex == -1)
					{
						int value = 6 - i;
						switch (value)
						{
							case 1:
								fingeringResultArray[5].StringIndex = fretResultArray[4].StringIndex;
								fingeringResultArray[5].FretIndex = fretResultArray[4].FretIndex;
								if (spacesOnTop <= 2)
								{
									fingeringResultArray[4].StringIndex = fretResultArray[3].StringIndex;
									fingeringResultArray[4].FretIndex = fretResultArray[3].FretIndex;
								}
								break;
							case 2:
								fingeringResultArray[5].StringIndex = fretResultArray[3].StringIndex;
								fingeringResultArray[5].FretIndex = fretResultArray[3].FretIndex;
								fingeringResultArray[4].StringIndex = fretResultArray[3].StringIndex;
								fingeringResultArray[4].FretIndex = fretResultArray[3].FretIndex;
								break;
							case 3:
								fingeringResultArray[5].StringIndex = fretResultArray[2].StringIndex;
								fingeringResultArray[5].FretIndex = fretResultArray[2].FretIndex;
								fingeringResultArray[4].StringIndex = fretResultArray[2].StringIndex;
								fingeringResultArray[4].FretIndex = fretResultArray[2].FretIndex;
								break;
						}

						spacesOnBottom = true;
						break;
					}
				}
				
				// A top gap from a muted result at 1 or 2 (spacesOnTop 4 or 5), with no muted
				// result in 3 to 5, gives fingering 4 the fret and string of result 5.
				if (spacesOnTop >= 4 && (!spacesOnBottom))
				{
					fingeringResultArray[4].StringIndex = fretResultArray[5].StringIndex;
					fingeringResultArray[4].FretIndex = fretResultArray[5].FretIndex;
				}

			}
			else
			{
				// With no active chord every string is set open. StringIndex is left as is, so
				// fingering entries keep any regrouping from the last chord.
				foreach (FretTouchResult t in fretResultArray)
				{
					t.FretIndex = 0;
				}
				foreach (FretTouchResult t2 in fingeringResultArray)
				{
					t2.FretIndex = 0;
				}
			}
		}

		/// <summary>
		/// Ignores IDs that fall outside any of the three arrays. With playInactiveString, a muted
		/// string sounds open through fretEmptyString while the event still carries its negative
		/// fret. Without it, muted strings are skipped and nothing is raised. Uses the stored touch
		/// point and always presses the string.
		/// </summary>
		public void PlayString( int stringID, bool playInactiveString = true)
		{
			if( stringID >= 0 && stringID < stringsTouchPos.Length && stringID < strings.Length && stringID < fretResultArray.Length) {
				if( playInactiveString && fretResultArray[stringID].FretIndex < 0) {
					if( OnPlayString != null ) OnPlayString( stringsTouchPos[stringID], fretResultArray[stringID]);

					fretEmptyString.StringIndex = stringID;
					guitarAudioManager.Play(fretEmptyString);
					strings[stringID].ChordModeTouch(stringsTouchPos[stringID], true);
				} else if( playInactiveString) {
					if( OnPlayString != null ) OnPlayString( stringsTouchPos[stringID], fretResultArray[stringID]);
					
					guitarAudioManager.Play(fretResultArray[stringID]);
					strings[stringID].ChordModeTouch(stringsTouchPos[stringID], true);
				} else if( fretResultArray[stringID].FretIndex >= 0) {
					if( OnPlayString != null ) OnPlayString( stringsTouchPos[stringID], fretResultArray[stringID]);
					
					guitarAudioManager.Play(fretResultArray[stringID]);
					strings[stringID].ChordModeTouch(stringsTouchPos[stringID], true);

				}
			}
		}

		/// <summary>
		/// Branches the same way as the overload above, but the caller's touch position goes to the
		/// event (widened to a Vector3 with z 0) and to the string, and press is passed through.
		/// </summary>
		public void PlayString(int stringID, Vector2 touchPosition, bool playInactiveString = true, bool press = false)
		{
			if (stringID >= 0 && stringID < stringsTouchPos.Length && stringID < strings.Length && stringID < fretResultArray.Length) {
				if (playInactiveString && fretResultArray[stringID].FretIndex < 0) {
					if( OnPlayString != null ) OnPlayString( touchPosition, fretResultArray[stringID]);
					
					fretEmptyString.StringIndex = stringID;
					guitarAudioManager.Play(fretEmptyString);
					strings[stringID].ChordModeTouch(touchPosition, press);
				}
				else if (playInactiveString) {
					if( OnPlayString != null ) OnPlayString( touchPosition, fretResultArray[stringID]);
					
					guitarAudioManager.Play(fretResultArray[stringID]);
					strings[stringID].ChordModeTouch(touchPosition, press);
				}
				else if (fretResultArray[stringID].FretIndex >= 0) {
					if( OnPlayString != null ) OnPlayString( touchPosition, fretResultArray[stringID]);
					
					guitarAudioManager.Play(fretResultArray[stringID]);
					strings[stringID].ChordModeTouch(touchPosition, press);
				}
			}
		}

		/// <summary>
		/// The touch point comes from the entry's StringIndex. A muted entry sounds open on
		/// stringID and animates string stringID. Otherwise the entry's own string is sounded and
		/// animated. Only stringID is bounds-checked, and muted entries are always sounded.
		/// </summary>
		public void PlayStringFingering(int stringID){
			if( stringID >= 0 && stringID < stringsTouchPos.Length && stringID < strings.Length && stringID < fingeringResultArray.Length) {
				if( fingeringResultArray[stringID].FretIndex < 0) {
					if( OnPlayString != null ) OnPlayString( stringsTouchPos[fingeringResultArray[stringID].StringIndex], fingeringResultArray[stringID]);
					
					fretEmptyString.StringIndex = stringID;
					guitarAudioManager.Play(fretEmptyString);
					strings[stringID].ChordModeTouch(stringsTouchPos[fingeringResultArray[stringID].StringIndex], true);
				} else {
					if( OnPlayString != null ) OnPlayString( stringsTouchPos[fingeringResultArray[stringID].StringIndex], fingeringResultArray[stringID]);
					
					guitarAudioManager.Play(fingeringResultArray[stringID]);
					strings[fingeringResultArray[stringID].StringIndex].ChordModeTouch(stringsTouchPos[fingeringResultArray[stringID].StringIndex], true);
				}
			}
		}

		public void StopString(int stringID)
		{
			guitarAudioManager.StopString(stringID);
		}

		public void PlayRandomStrummingEffect()
		{
			guitarAudioManager.PlayRandomStrummingEffect();
		}

		/// <summary>
		/// true strums every string from index 0 upward, 0.02 s apart, then suppresses them all
		/// after 0.1 s; with six strings the last pluck is also due at 0.1 s. StopAllCoroutines
		/// first cancels any strum or suppression still pending from an earlier call. false lifts
		/// suppression at once.
		/// </summary>
		public void SuppressStrings( bool value)
		{
			if( value) {
				StopAllCoroutines();

				for( int i = 0; i < strings.Length; i++) {
					StartCoroutine( PlayStringDelay( i, i * 0.02f));
				}
				
				StartCoroutine( SuppressStringsDelay(0.1f));
			} else {
				for( int i = 0; i < strings.Length; i++) {
					strings[i].Suppress(value);
				}
			}
		}

		private IEnumerator PlayStringDelay( int stringID, float delay)
		{
			yield return new WaitForSeconds(delay);
			// playInactiveString defaults to true, so muted strings sound open in the strum.
			PlayString(stringID);
		}

		private IEnumerator SuppressStringsDelay( float delay)
		{
			yield return new WaitForSeconds(delay);
			
			for( int i = 0; i < strings.Length; i++) {
				strings[i].Suppress(true);
			}
		}
		#region Private

		private void VibrateDevice( Vector3 touchPos, FretTouchResult fret)
		{
			Handheld.Vibrate();
		}
		
		/// <summary>
		/// Spawns a note-name popup at the play position and keeps only the most recent one in
		/// spawnedFretNameInfo. Relies on Start having set fretNameInfo.
		/// </summary>
		private void SpawnFretInfo(Vector3 position, FretTouchResult fretTouchResult)
		{
			spawnedFretNameInfo = fretNameInfo.Spawn<FretNameInfo>(position);
			spawnedFretNameInfo.Init(fretTouchResult);
		}
		
		private void InitResultArrays()
		{
			for( int i = 0; i < 6; i++) {
				fretResultArray[i] = new FretTouchResult();
				fretResultArray[i].StringIndex = i;
				fretResultArray[i].FretIndex = 0;
			}
			for( int i = 0; i < 6; i++) {
				fingeringResultArray[i] = new FretTouchResult();
				fingeringResultArray[i].StringIndex = i;
				fingeringResultArray[i].FretIndex = 0;
			}
		}

		/// <summary>
		/// Strings are the GuitarString children of the scene's ChordModeTouchScript, in hierarchy
		/// order. Touch points keep each string's local y and z but get evenly spaced x: string 0
		/// at -5, string 5 at 3.5.
		/// </summary>
		private void InitStrings()
		{
			strings = FindObjectOfType<ChordModeTouchScript>().GetComponentsInChildren<GuitarString>();
			stringsTouchPos = new Vector3[strings.Length];
			
			for( int i = 0; i < strings.Length; i++) {
				stringsTouchPos[i] = strings[i].transform.localPosition;
				stringsTouchPos[i].x = -5 + i * 1.7f;
			}
		}


		public void SpawnMessageInfo(string message)
		{
			chordModeGuiManager.SpawnMessageInfo(message);
		}
		#endregion
		
		#region MonoBehaviour

		/// <summary>
		/// Refreshes settings immediately, because changes made while the object was disabled were
		/// not heard.
		/// </summary>
		void OnEnable()
		{
			RefreshSettings();
			Settings.OnSettingsChange += RefreshSettings;
			
			ChordsManager.OnActiveChordChange += UpdateChord;
			ChordsManager.OnShowUIMessage += SpawnMessageInfo;
		}
		
		void OnDisable()
		{
			Settings.OnSettingsChange -= RefreshSettings;
			
			ChordsManager.OnActiveChordChange -= UpdateChord;
			ChordsManager.OnShowUIMessage -= SpawnMessageInfo;
			// The play handlers are dropped here too. OnPlayString is static and would otherwise
			// keep calling this disabled object.
			ChordsModeController.OnPlayString -= VibrateDevice;
			ChordsModeController.OnPlayString -= SpawnFretInfo;
			
		}
		#endregion
	}
	
}
