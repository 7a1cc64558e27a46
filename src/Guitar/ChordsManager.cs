/*
 * Keeps the chord library loaded from an XML resource, along with the player's chosen chord list,
 * which is persisted in PlayerPrefs. LoadChordsFromXml must run first: it indexes every chord by
 * Id and by keynote, then restores the saved list (or a default one) and the active chord. Adding,
 * removing and activating chords save the list again. Static events tell listeners when the active
 * or library chord changes, or when a message should be shown. Chords are looked up by Ids of the
 * form keynote;name;derivation.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using Torvotor.Utils;
using Torvotor.Utils.Localization;

namespace Torvotor.Guitar{
	public class ChordsManager{

		public static event ActiveChordChange OnActiveChordChange;
		public delegate void ActiveChordChange();

		public static event ShowUIMessageAction OnShowUIMessage;
		public static event LibaryChordChange OnLibaryChordChange;
		public delegate void LibaryChordChange();
		public delegate void ShowUIMessageAction(string message);

		const int CHORDS_MAX_COUNT = 12;

		private string[] DEFAULT_CHORDS_LIST = {"G;7;1", "F;;1", "C;;1", "E;7;1", "D;m;1", "A;m;1"};
		private ChordsContainer chordsContainer;
		private Dictionary<string, Chord> chordsDictionary = new Dictionary<string, Chord>();
		/// <summary>
		/// Groups chords by keynote, then by Id; it is filled together with chordsDictionary, so
		/// both hold the same chords.
		/// </summary>
		private Dictionary<string, Dictionary<string, Chord>> chordsKeyNotesDictionaries = new Dictionary<string, Dictionary<string, Chord>>();
		private List<Chord> userChords;
		private Chord activeChord;
		private Chord libraryChord;

		public List<Chord> UserChords{
			get{
				return userChords;
			}
		}

		public string[] GetKeyNotesArray(){
			string[] res = new string[chordsKeyNotesDictionaries.Keys.Count];
			chordsKeyNotesDictionaries.Keys.CopyTo(res, 0);
			return res;
		}

		public string[] GetChordNamesArray(string keyNote){
			// Throws KeyNotFoundException for a keynote that was not loaded from the XML.
			string[] res = new string[chordsKeyNotesDictionaries[keyNote].Values.Count];
			int i = 0;
			foreach(KeyValuePair<string, Chord> pair in chordsKeyNotesDictionaries[keyNote]){
				res[i] = pair.Value.Name;
				i++;
			}
			return res;
		}

		public Chord ActiveChord{
			get { 
				return activeChord;
			}

			set{
				activeChord = value;
				// The list is saved before the event is raised, so listeners run after the new
				// active chord is persisted.
				SaveUserChords();
				if (OnActiveChordChange != null) {
					OnActiveChordChange ();
				}
			}
		}

		public Chord ActiveLibaryChord{
			get { 
				// Falls back to the active chord when no library chord is selected or the last
				// panel lookup found none.
				if(libraryChord != null){
					return libraryChord;
				} else {
					return activeChord;
				}
			}
		}

		public void LoadChordsFromXml(){
			chordsContainer = ChordsContainer.LoadChordFromXml ();
			foreach (ChordXmlData xmlData in chordsContainer.chordXmlDataArray) {
				Chord newChord = new Chord(xmlData);
				if(!chordsDictionary.ContainsKey(newChord.Id)){
					chordsDictionary.Add(newChord.Id, newChord);
					if(!chordsKeyNotesDictionaries.ContainsKey(newChord.Keynote)){
						chordsKeyNotesDictionaries.Add(newChord.Keynote, new Dictionary<string, Chord>());
					}
					chordsKeyNotesDictionaries[newChord.Keynote].Add(newChord.Id, newChord);
				} else {
					Debug.LogWarning("Double Chord Data in xml id:"+newChord.Id);
				}
			}
			chordsContainer = null;
			LoadUserChords ();
		}

		/// <summary>
		/// Reads userChords, so it must not run before LoadUserChords has built the list.
		/// </summary>
		public void SaveUserChords(){
			UserChordsData userChordsData = new UserChordsData ();
			if (activeChord != null) {
				userChordsData.activeChordId = activeChord.Id;
			}
			userChordsData.chordsIdsList = new List<string> ();
			foreach (Chord chord in userChords) {
				userChordsData.chordsIdsList.Add (chord.Id);
			}
			userChordsData.SaveToPlayerPrefs ("UserChordsData");
		}

		public bool RemoveUserChord(Chord chord){
			// At least one chord always stays in the list: with a single chord left, this shows a
			// message and returns true without removing anything.
			if(userChords.Count > 1){
				if (userChords.Remove (chord)) {
					// The active chord is cleared through the field rather than the property, so
					// OnActiveChordChange is not raised.
					activeChord = null;
					SaveUserChords ();
					return true;
				}
			} else {
				if (OnShowUIMessage != null) {
					OnShowUIMessage(LocalizationManager.Instance.GetStringFromResources("Chord min"));
				}
				return true;
			}
			return false;
		}

		public void FailRemoveUserChord(){
			if (OnShowUIMessage != null) {
				OnShowUIMessage(LocalizationManager.Instance.GetStringFromResources("Chord try delete"));
			}
		}

		public bool TryAddUserChord(string keyNote, string name){
			Chord tmpChord;
			// Only derivation 1 of a chord can be added; an unknown chord returns false without
			// showing a message.
			chordsDictionary.TryGetValue(keyNote + ";" + name + ";1", out tmpChord);
			if(tmpChord != null){
				if(!userChords.Contains(tmpChord)){
					if (userChords.Count < CHORDS_MAX_COUNT) {
						userChords.Add (tmpChord);
						SaveUserChords ();
					} else {
						if (OnShowUIMessage != null) {
							OnShowUIMessage(LocalizationManager.Instance.GetStringFromResources("Chord max"));
						}
						return false;
					}
				} else {
					if (OnShowUIMessage != null) {
						OnShowUIMessage(LocalizationManager.Instance.GetStringFromResources("Chord duplicated"));
					}
					return false;
				}
				return true;
			}
			return false;
		}

		public void LoadUserChords(){
			UserChordsData userChordsData = UserChordsData.LoadFromPlayerPrefs ("UserChordsData");
			if(userChordsData == null || userChordsData.chordsIdsList == null || userChordsData.chordsIdsList.Count < 1){
				userChordsData = GetDefaultUserData();
			}
			InitLists (userChordsData);
			ChordsPanel.OnLibaryChordChange += ChordsPanel_OnLibaryChordChange;
		}

		void ChordsPanel_OnLibaryChordChange (string keyNote, string chordName, string derivation)
		{
			
			// When the Id is not found, TryGetValue sets libraryChord to null, which clears any
			// earlier library choice.
			chordsDictionary.TryGetValue(keyNote+";"+chordName+";"+derivation, out libraryChord);
			if (libraryChord != null && activeChord == null && OnLibaryChordChange != null) {
				OnLibaryChordChange ();
			}
		}

		private void InitLists(UserChordsData userChordsData){
			userChords = new List<Chord>();
			Chord tmpChord;
			foreach(string chordId in userChordsData.chordsIdsList){
				if(chordsDictionary.TryGetValue(chordId, out tmpChord)){
					userChords.Add(tmpChord);
				}
			}
			// Ids missing from the library are skipped; if the saved active Id is absent or
			// unknown, activeChord keeps its current value.
			if(userChordsData.activeChordId != null && chordsDictionary.TryGetValue(userChordsData.activeChordId, out tmpChord)){
				activeChord = tmpChord;
			}
		}

		private UserChordsData GetDefaultUserData(){
			UserChordsData chordsIdsData = new UserChordsData();
			// The default data sets no active chord Id.
			chordsIdsData.chordsIdsList = new List<string>(DEFAULT_CHORDS_LIST);
			return chordsIdsData;
		}
	}

	[XmlRootAttribute("ChordsCollection")]
	public class ChordsContainer{
		[XmlArray("ChordXmlDataArray")]	
		[XmlArrayItem("ChordXmlData")]
		public ChordXmlData[] chordXmlDataArray;

		public static ChordsContainer LoadChordFromXml(){
			// Reads the TextAsset at Resources/Xml/ChordDefs and deserializes its ChordsCollection
			// root with its ChordXmlData items.
			TextAsset chordsData = Resources.Load ("Xml/ChordDefs") as TextAsset;
			XmlSerializer deserializer = new XmlSerializer(typeof(ChordsContainer));
			return deserializer.Deserialize (new StringReader (chordsData.ToString())) as ChordsContainer;
		}
	}
}
