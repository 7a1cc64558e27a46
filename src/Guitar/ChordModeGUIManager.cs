/*
 * Scene controller for chord mode. Awake caches the menu, panel and metronome references; Start
 * loads the light guitar sounds and applies the saved metronome setting. The back key closes the
 * top-most open element in a fixed priority order and only offers an exit popup when nothing else
 * is open. Button actions switch scenes, toggle the settings panel and the chords library so they
 * don't stay open together, and persist auto-rotation.
 */
using UnityEngine;
using Torvotor.NorbeNix;
using Torvotor.Utils;

namespace Torvotor.Guitar{
	public class ChordModeGUIManager : GUISceneManager {

		GuitarModel guitarModel;
		UIDownMenuButton downMenuButton;
		UIStrummingMenuButton strummingMenuButton;
		ChordsPanel chordsPanel;
		UIMessage messageInfo;
		UIMessage spawnedMessageInfo;
		MetronomGUIController metronomGUIController;

		public void SpawnMessageInfo(string message){
			// messageInfo is assigned in Start, so calling this before Start dereferences null.
			spawnedMessageInfo = messageInfo.Spawn(Vector3.zero);
			spawnedMessageInfo.Init(message);
		}

		void Awake () {
			downMenuButton = GetComponentInChildren<UIDownMenuButton>();
			strummingMenuButton = GetComponentInChildren<UIStrummingMenuButton>();
			chordsPanel = FindObjectOfType<ChordsPanel>();
			guitarModel = FindObjectOfType<GuitarModel>();
			// Metronome.Instance must already exist when this Awake runs.
			metronomGUIController = Metronome.Instance.GetComponentInChildren<MetronomGUIController>();
			RateUsManager.CheckShowPopUp();
		}

		void Start () {
			GuitarAudioManager.LoadSounds();
			GameManager.Instance.GuitarAudioManager.LoadGuitarSoundsPackage(GuitarAudioManager.GuitarSoundsPackage.LIGHT);

			// Chord mode is flagged on the metronome settings before the metronome object is
			// activated.
			MetronomeManagerScript.Instance.settings.chordMode = true;
			if(GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.Metronome)){
				Metronome.Instance.gameObject.SetActive(true);
			} else {
				Metronome.Instance.gameObject.SetActive(false);
			}

			// guitarModel was found in Awake, which always runs before Start.
			messageInfo = guitarModel.messageInfo;
		}

		void OnEnable(){
			UIEscapeAction.OnEscape += Escape;
		}

		void OnDisable(){
			UIEscapeAction.OnEscape -= Escape;
		}

		/// <summary>
		/// Priority order: rate-us popup, then the metronome panel, then any open menu or panel
		/// (all closed in one press), then an existing exit popup. If none of these is open, a new
		/// exit popup is spawned, so pressing back twice on the bare view opens and then closes it.
		/// </summary>
		void Escape(){
			if(FindObjectOfType<RateUsPopUp>()){
				FindObjectOfType<RateUsPopUp>().Close();
			} else if(metronomGUIController.IsMetronomeOpen) {
				metronomGUIController.Escape();
			} else if(downMenuButton.IsOpen || strummingMenuButton.IsOpen || chordsPanel.IsOpen() || SettingsPanel.Instance.isActiveAndEnabled){
				if(downMenuButton.IsOpen){
					downMenuButton.RewindAnimation();
				}
				if(strummingMenuButton.IsOpen){
					strummingMenuButton.RewindAnimation();
				}
				if(chordsPanel.IsOpen()){
					chordsPanel.Close();
				}
				if(SettingsPanel.Instance.isActiveAndEnabled){
					SettingsPanel.Instance.Hide();
				}
			} else if(FindObjectOfType<ExitPopUp>()){
				FindObjectOfType<ExitPopUp>().Close();
			} else {
				ShowClosePopup();
			}
		}

		void ShowClosePopup(){
			// Loads the prefab from Resources on each call. Escape closes an existing popup
			// instead of reaching this, which keeps it to one popup.
			Instantiate(Resources.Load<ExitPopUp>("ExitPopUp"));
		}

		public override void UIButtonTouchHandler (object sender)
		{
			// Senders that are not buttons are ignored, as are actions not listed below.
			UIBaseButton button = sender as UIBaseButton;
			if(button){
				switch (button.buttonClickAction) {
					case GUIModel.GuiActions.MoreApps:
						GameManager.Instance.LoadScene(GameManager.Scenes.MoreAppsScene, true);
						break;
					case GUIModel.GuiActions.AboutUs:
						GameManager.Instance.LoadScene(GameManager.Scenes.CreditsScene, true);
						break;
					case GUIModel.GuiActions.Settings:
						chordsPanel.Close();
						SettingsPanel.Instance.ShowHide();
						downMenuButton.RewindAnimation();
						strummingMenuButton.RewindAnimation();
						break;
					case GUIModel.GuiActions.ChangePlayMode:
						PlayModeButton playModeButton = button as PlayModeButton;
						if(playModeButton){
							// Stops metronome playback before leaving only when the metronome
							// setting is on and it is playing.
							if(GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.Metronome) && metronomGUIController.isPlaying){
								metronomGUIController.StopMusic();
							}
							GameManager.Instance.LoadScene(playModeButton.sceneToLoad, true);
						}
						break;
					case GUIModel.GuiActions.Metronome:
						// Re-reads the saved setting, so a metronome toggle takes effect
						// immediately.
						if(GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.Metronome)){
							Metronome.Instance.gameObject.SetActive(true);
						} else {
							Metronome.Instance.gameObject.SetActive(false);
						}
						break;
					case GUIModel.GuiActions.ChordsLibrary:
						SettingsPanel.Instance.Hide();
						chordsPanel.Show();
						downMenuButton.RewindAnimation();
						strummingMenuButton.RewindAnimation();
						break;
					case GUIModel.GuiActions.Survey:
						// The same link is passed as the analytics event parameter.
						Application.OpenURL(SurveyLink);
						AnalitycsManager.Instance.LogEvent(AnalitycsManager.CustomEvents.OtherApp, SurveyLink);
						break;
					case GUIModel.GuiActions.DownMenuButton:
						// Opening the down menu closes both the settings panel and the chords
						// library.
						SettingsPanel.Instance.Close();
						chordsPanel.Close();
						break;
					case GUIModel.GuiActions.AutoRotation:
						// Flips the stored value, applies it through GameManager, then reports the
						// new value through OnAutorotationChanged.
						bool autoRotationValue = !Settings.Instance.GetBoolValue(Settings.SettingsValuesNames.AutoRotation);
						Settings.Instance.SetValue(Settings.SettingsValuesNames.AutoRotation, autoRotationValue);
						GameManager.Instance.CheckAutoRotation();
						OnAutorotationChanged(autoRotationValue);
						break;
					default:
						break;
				}
			}
		}
	}
}
