/*
 * Runs the solo mode scene's GUI. On start it loads the guitar sounds from the package the
 * GuitarSounds setting names, and it shows or hides the metronome by the Metronome setting. Escape
 * presses close one open layer at a time, and button touches are dispatched by each button's
 * action. The GUI state is kept as an int in the settings, and SoloModeCamera reads the same value
 * to choose how much of the screen's height the GUI takes.
 */
using UnityEngine;
using Torvotor.NorbeNix;
using Torvotor.Utils;

namespace Torvotor.Guitar
{
    /// <summary>
    /// GUI manager of the solo mode scene (the counterpart of ChordModeGUIManager).
    /// </summary>
    public class SoloModeGUIManager : GUISceneManager
    {
        /// <summary>
        /// The solo mode's GUI states: the normal GUI, or the GUI with the small guitar.
        /// </summary>
        public enum GUIStates
        {
            /// <summary>
            /// Stored in the settings as its int value, 0 here and 1 for SmallGuitarState, so
            /// reordering the members changes what saved settings mean.
            /// </summary>
            DefaultState,
            SmallGuitarState
        }

        private UIDownMenuButton downMenuButton;
        /// <summary>
        /// Looked up under Metronome.Instance, which Metronome sets in its own Awake.
        /// </summary>
        private MetronomGUIController metronomGUIController;

        /// <summary>
        /// The GUI state, kept in the settings.
        /// </summary>
        public GUIStates CurrentGuiState
        {
            get
            {
                return (GUIStates)GameManager.Instance.Settings.GetIntValue(Settings.SettingsValuesNames.SoloModeGuiState);
            }
            set
            {
                // Does not save: the ChangeSoloModeGUIState action calls SaveSettings right after
                // setting it.
                GameManager.Instance.Settings.SetValue(Settings.SettingsValuesNames.SoloModeGuiState, (int)value);
            }
        }

        private void Awake()
        {
            downMenuButton = GetComponentInChildren<UIDownMenuButton>();
            metronomGUIController = Metronome.Instance.GetComponentInChildren<MetronomGUIController>();
            RateUsManager.CheckShowPopUp();
        }

        private void Start()
        {
            GuitarAudioManager.LoadSounds();
            GameManager.Instance.GuitarAudioManager.LoadGuitarSoundsPackage(GetGuitarSoundsPackage());

            // MetronomeManagerScript.Awake already set this from the current scene; while it is
            // false, MetronomeTempo uses the metronome's own tempo and UpdateTempo leaves the
            // tempo slider alone.
            MetronomeManagerScript.Instance.settings.chordMode = false;
            if (GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.Metronome))
            {
                Metronome.Instance.gameObject.SetActive(true);
            }
            else
            {
                Metronome.Instance.gameObject.SetActive(false);
            }
        }

        private void OnEnable()
        {
            // Subscribed only while enabled, so a disabled GUI manager ignores the back key.
            UIEscapeAction.OnEscape += Escape;
        }

        private void OnDisable()
        {
            UIEscapeAction.OnEscape -= Escape;
        }

        /// <summary>
        /// The sounds package named by the GuitarSounds setting (NONE makes the audio manager load its default).
        /// </summary>
        private static GuitarAudioManager.GuitarSoundsPackage GetGuitarSoundsPackage()
        {
            // "Fuzz" and "Light" pick their packages; any other value, a null string included,
            // falls to default and gives NONE.
            switch (GameManager.Instance.Settings.GetStringValue(Settings.SettingsValuesNames.GuitarSounds))
            {
                case "Fuzz":
                    return GuitarAudioManager.GuitarSoundsPackage.FUZZ;
                case "Light":
                    return GuitarAudioManager.GuitarSoundsPackage.LIGHT;
                default:
                    return GuitarAudioManager.GuitarSoundsPackage.NONE;
            }
        }

        /// <summary>
        /// One press closes one layer, in this priority: the rate-us pop-up, then the open
        /// metronome, then the down menu and settings panel (both in the same press), then the exit
        /// pop-up. Only with nothing open does it show the exit pop-up, so two presses show it and
        /// then close it.
        /// </summary>
        private void Escape()
        {
            if (FindObjectOfType<RateUsPopUp>())
            {
                FindObjectOfType<RateUsPopUp>().Close();
            }
            else if (metronomGUIController.IsMetronomeOpen)
            {
                metronomGUIController.Escape();
            }
            else if (downMenuButton.IsOpen || SettingsPanel.Instance.isActiveAndEnabled)
            {
                if (downMenuButton.IsOpen)
                {
                    downMenuButton.RewindAnimation();
                }
                if (SettingsPanel.Instance.isActiveAndEnabled)
                {
                    SettingsPanel.Instance.Hide();
                }
            }
            else if (FindObjectOfType<ExitPopUp>())
            {
                FindObjectOfType<ExitPopUp>().Close();
            }
            else
            {
                ShowClosePopup();
            }
        }

        private void ShowClosePopup()
        {
            Instantiate(Resources.Load<ExitPopUp>("ExitPopUp"));
        }

        /// <summary>
        /// Senders that are not a UIBaseButton are ignored. UIButtonSettingsTick also calls this
        /// after raising its own ButtonClicked event, so for ticks the settings listeners run
        /// first.
        /// </summary>
        public override void UIButtonTouchHandler(object sender)
        {
            UIBaseButton button = sender as UIBaseButton;
            if (button)
            {
                switch (button.buttonClickAction)
                {
                    case GUIModel.GuiActions.MoreApps:
                        GameManager.Instance.LoadScene(GameManager.Scenes.MoreAppsScene, true);
                        break;
                    case GUIModel.GuiActions.AboutUs:
                        GameManager.Instance.LoadScene(GameManager.Scenes.CreditsScene, true);
                        break;
                    case GUIModel.GuiActions.Settings:
                        SettingsPanel.Instance.ShowHide();
                        downMenuButton.RewindAnimation();
                        break;
                    case GUIModel.GuiActions.ChangePlayMode:
                        PlayModeButton playModeButton = button as PlayModeButton;
                        if (playModeButton)
                        {
                            // Stops the metronome's sound before leaving, but only when the
                            // metronome is enabled and playing.
                            if (GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.Metronome) && metronomGUIController.isPlaying)
                            {
                                metronomGUIController.StopMusic();
                            }
                            GameManager.Instance.LoadScene(playModeButton.sceneToLoad, true);
                        }
                        break;
                    case GUIModel.GuiActions.Metronome:
                        // Reached from the Metronome tick after its ButtonClicked listeners have
                        // run, so the visibility follows the value they stored.
                        if (GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.Metronome))
                        {
                            Metronome.Instance.gameObject.SetActive(true);
                        }
                        else
                        {
                            Metronome.Instance.gameObject.SetActive(false);
                        }
                        break;
                    case GUIModel.GuiActions.Survey:
                        Application.OpenURL(SurveyLink);
                        AnalitycsManager.Instance.LogEvent(AnalitycsManager.CustomEvents.OtherApp, SurveyLink);
                        break;
                    case GUIModel.GuiActions.DownMenuButton:
                        SettingsPanel.Instance.Close();
                        break;
                    case GUIModel.GuiActions.AutoRotation:
                        // Flips the stored value, applies it through CheckAutoRotation, then tells
                        // listeners the new value.
                        bool autoRotationValue = !Settings.Instance.GetBoolValue(Settings.SettingsValuesNames.AutoRotation);
                        Settings.Instance.SetValue(Settings.SettingsValuesNames.AutoRotation, autoRotationValue);
                        GameManager.Instance.CheckAutoRotation();
                        OnAutorotationChanged(autoRotationValue);
                        break;
                    case GUIModel.GuiActions.ChangeSoloModeGUIState:
                        // Toggles between the two states and saves; SoloModeCamera reframes on a
                        // settings change whenever the current state differs from the one it last
                        // framed.
                        if (CurrentGuiState == GUIStates.DefaultState)
                        {
                            CurrentGuiState = GUIStates.SmallGuitarState;
                        }
                        else
                        {
                            CurrentGuiState = GUIStates.DefaultState;
                        }
                        GameManager.Instance.SaveSettings();
                        break;
                    // Actions with no case here, such as None and ChordsLibrary, do nothing.
                    default:
                        break;
                }
            }
        }
    }
}
