/*
 * Keeps one object alive across scenes that holds the saved settings, the chords, the strumming
 * model and the guitar audio. Awake loads the settings, counts the launch, builds the models and
 * components, and applies the rotation setting. Start then loads the last mode scene. LoadScene
 * stops the sounds, remembers a mode scene and may show the loading screen. OnLevelWasLoaded hides
 * that screen and plays a jingle after the first load only. The settings are stored with
 * PlayerPrefsXml under one key.
 */
using System;
using Torvotor.NorbeNix;
using Torvotor.Utils;
using UnityEngine;

namespace Torvotor.Guitar
{
    /// <summary>
    /// The start of the game: kept across scenes, holds the settings and the game's models and loads the scenes.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// The game's scenes (their names are the scene names).
        /// </summary>
        public enum Scenes
        {
            ChordModeScene,
            SoloModeScene,
            CreditsScene,
            MoreAppsScene
        }

        private const string SettingsKey = "Settings";
        private const string LoadingScreenPath = "LoadingScreen";
        /// <summary>
        /// SystemInfo.systemMemorySize is in megabytes, so this flags devices with less than 1 GB.
        /// </summary>
        private const int LowMemorySize = 1024;

        private static GameManager instance;

        private Settings settings;
        private ChordsManager chordsManager;
        private StrummingModel strummingModel;
        private GuitarAudioManager guitarAudioManager;
        private GUISceneManager guiInstance;
        private LoadingScreenController loadingScreen;
        private Scenes currentScene;
        private bool firstLevelLoaded;

        #region Properties

        public static GameManager Instance
        {
            get
            {
                if (instance == null)
                {
                    // AddComponent runs Awake at once, so the settings and models are ready when
                    // Instance returns.
                    instance = new GameObject("GameManager").AddComponent<GameManager>();
                }
                return instance;
            }
        }

        public Settings Settings
        {
            get { return settings; }
        }

        public ChordsManager ChordsManager
        {
            get { return chordsManager; }
        }

        public StrummingModel StrummingModel
        {
            get { return strummingModel; }
        }

        public GuitarAudioManager GuitarAudioManager
        {
            get { return guitarAudioManager; }
        }

        public AdsBase AdsManager
        {
            get { return Torvotor.Guitar.AdsManager.CurrentAds; }
        }

        public bool LowMemory
        {
            get { return SystemInfo.systemMemorySize < LowMemorySize; }
        }

        public Scenes CurrentScene
        {
            get { return currentScene; }
        }

        /// <summary>
        /// The GUI manager of the current scene (null in scenes without one).
        /// </summary>
        public GUISceneManager GuiInstance
        {
            get
            {
                if (guiInstance == null)
                {
                    // A destroyed manager compares equal to null in Unity, so after a scene change
                    // the search runs again.
                    guiInstance = FindObjectOfType<GUISceneManager>();
                }
                return guiInstance;
            }
        }

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            // Awake assigns the instance, so whichever GameManager wakes last becomes it. The
            // settings must be loaded before anything below reads them.
            instance = this;
            DontDestroyOnLoad(gameObject);

            LoadSettings();
            settings.SetValue(Settings.SettingsValuesNames.LaunchCounter,
                settings.GetIntValue(Settings.SettingsValuesNames.LaunchCounter) + 1);
            SaveSettings();

            FxSettingsManager.Init();
            UIButtonSettingsTick.ButtonClicked += settings.UIButtonSettingsTickHandler;

            chordsManager = new ChordsManager();
            chordsManager.LoadChordsFromXml();
            strummingModel = new StrummingModel();

            // The audio manager must exist before Start, since LoadScene calls StopAllSounds and
            // OnLevelWasLoaded plays the jingle.
            guitarAudioManager = gameObject.AddComponent<GuitarAudioManager>();
            gameObject.AddComponent<UIEscapeAction>();
            gameObject.AddComponent<OrientationListener>();

            CheckAutoRotation();
        }

        private void Start()
        {
            LoadLastOpenModeScene(false);
        }

        private void OnApplicationQuit()
        {
            SaveSettings();
        }

        private void OnLevelWasLoaded(int level)
        {
            if (loadingScreen != null && loadingScreen.gameObject.activeSelf)
            {
                loadingScreen.Hide();
            }
            // The flag makes the jingle play after the first scene load only.
            if (!firstLevelLoaded)
            {
                firstLevelLoaded = true;
                guitarAudioManager.PlayRandomJingle();
            }
        }

        #endregion

        #region Scenes

        /// <summary>
        /// Loads the scene; the loading screen covers the change when asked and a camera exists.
        /// A mode scene is remembered as the last open mode.
        /// </summary>
        public void LoadScene(Scenes scene, bool showLoadingScreen)
        {
            // No loading screen is shown while there is no main camera.
            if (showLoadingScreen && Camera.main != null)
            {
                ShowLoadingScreen();
            }
            guitarAudioManager.StopAllSounds();

            if (scene == Scenes.ChordModeScene || scene == Scenes.SoloModeScene)
            {
                // Only the two mode scenes are saved, so leaving the credits leads back to the
                // last mode.
                settings.SetValue(Settings.SettingsValuesNames.LastOpenMode, scene.ToString());
                SaveSettings();
            }

            currentScene = scene;
            Application.LoadLevel(scene.ToString());
        }

        /// <summary>
        /// Loads the mode scene open last (the chord mode on the first start).
        /// </summary>
        public void LoadLastOpenModeScene(bool showLoadingScreen)
        {
            Scenes scene;
            string lastOpenMode = settings.GetStringValue(Settings.SettingsValuesNames.LastOpenMode);
            // Any stored value other than "SoloModeScene", including an empty or unknown one,
            // gives the chord mode.
            if (lastOpenMode != Scenes.SoloModeScene.ToString())
            {
                scene = Scenes.ChordModeScene;
            }
            else
            {
                scene = Scenes.SoloModeScene;
            }
            LoadScene(scene, showLoadingScreen);
        }

        private void ShowLoadingScreen()
        {
            if (loadingScreen == null)
            {
                // Made once from Resources and reused on later loads.
                loadingScreen = Instantiate(Resources.Load<LoadingScreenController>(LoadingScreenPath));
            }
            loadingScreen.gameObject.SetActive(true);
        }

        #endregion

        #region Settings

        public void SaveSettings()
        {
            PlayerPrefsXml.Save(SettingsKey, settings);
        }

        private void LoadSettings()
        {
            // Load gives null when nothing is stored. Stored values whose count differs from the
            // enum's names are reset, e.g. data holding fewer values than there are names.
            settings = PlayerPrefsXml.Load<Settings>(SettingsKey) ?? new Settings();
            if (settings.values == null || settings.values.Length != Enum.GetValues(typeof(Settings.SettingsValuesNames)).Length)
            {
                settings.ResetSettings();
            }
        }

        #endregion

        #region Device

        public void CheckAutoRotation()
        {
            // With auto-rotation on, both landscape sides are allowed; otherwise the screen stays
            // in LandscapeLeft. The method is public, so it can be run again when the setting
            // changes.
            if (settings.GetBoolValue(Settings.SettingsValuesNames.AutoRotation))
            {
                Screen.autorotateToLandscapeLeft = true;
                Screen.autorotateToLandscapeRight = true;
                Screen.orientation = ScreenOrientation.AutoRotation;
            }
            else
            {
                Screen.orientation = ScreenOrientation.LandscapeLeft;
            }
        }

        public void OpenURL(string url)
        {
            Application.OpenURL(url);
        }

        #endregion
    }
}
