using Torvotor.NorbeNix;
using System;
#if NETFX_CORE
using System.Runtime.Serialization.Json;
#endif
using UnityEngine;

namespace Torvotor.Guitar
{
    /// <summary>
    /// Class keeps the whole games settings
    /// </summary>
    [Serializable]
    public class Settings
    {
        #region SettingsValuesNames

        /// <summary>
        /// Which setting does words mean.
        /// </summary>
        public enum SettingsValuesNames
        {
            Vibrations,
            StringPull,
            FretSoundNames,
            SpecialEffects,
            MasterVolume,
            GuitarVolume,
            Metronome,
            GuitarSounds,
            StringSlideSounds,
            LastOpenMode,
            Tempo,
            SoloModeGuiState,
            ChordModeChordsSlideSounds,
            LaunchCounter,
            RateUSPopUpStates,
            AutoRotation
        };
        #endregion

        #region Const
        static int settingsPositionsCount = Enum.GetValues(typeof(SettingsValuesNames)).Length;
        #endregion

        #region Events

        public delegate void SettingsChange();

        /// <summary>
        /// Raised whenever a setting value changes.
        /// </summary>
        public static event SettingsChange OnSettingsChange;

        #endregion

        #region Instance

        /// <summary>
        /// Instance accesor.
        /// </summary>
        public static Settings Instance
        {
            get
            {
                return GameManager.Instance.Settings;
            }
        }
        #endregion

        public string[] values;
        public bool lowMemory;
        public SystemLanguage currentLanguage = SystemLanguage.English;

        #region Handlers

        #region UIButtonSettingsTickHandler
        /// <summary>
        /// Handler function binded to UIButtonSettingsTick.ButtonClicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public void UIButtonSettingsTickHandler(System.Object sender)
        {
            var buttonSender = sender as UIButtonSettingsTick;
            if (buttonSender)
            {
                SetValue(buttonSender.settingsValueName, buttonSender.state == UIButtonSettingsTick.BUTTON_STATE.ENABLE);
            }
        }
        #endregion

        #endregion

        #region ResetSettings


        /// <summary>
        /// Inits the settings with default states.
        /// </summary>
        public void ResetSettings()
        {
            values = new string[settingsPositionsCount];

            SetValue(SettingsValuesNames.MasterVolume, 0f);
            SetValue(SettingsValuesNames.GuitarVolume, 0f);
            SetValue(SettingsValuesNames.Vibrations, false);
            SetValue(SettingsValuesNames.StringPull, true);
            SetValue(SettingsValuesNames.FretSoundNames, true);
            SetValue(SettingsValuesNames.Metronome, true);
            SetValue(SettingsValuesNames.StringSlideSounds, true);
            SetValue(SettingsValuesNames.ChordModeChordsSlideSounds, true);
            SetValue(SettingsValuesNames.GuitarSounds, "Fuzz");
            SetValue(SettingsValuesNames.LaunchCounter, 0);
            SetValue(SettingsValuesNames.RateUSPopUpStates, (int)RateUsManager.PopUpStates.NotShowed);

            // check if device has memory, if not it does not have special effects state set to true
            if (GameManager.Instance.LowMemory)
            {
                SetValue(SettingsValuesNames.SpecialEffects, false);
            }
            else
            {
                SetValue(SettingsValuesNames.SpecialEffects, true);
            }

            SetValue(SettingsValuesNames.LastOpenMode, "ChordModeScene");

            SetValue(SettingsValuesNames.Tempo, 120);
            SetValue(SettingsValuesNames.SoloModeGuiState, (int)SoloModeGUIManager.GUIStates.DefaultState);
        }
        #endregion

        #region Getters

        #region GetFloatValue
        /// <summary>
        /// Gets the float value.
        /// </summary>
        /// <returns>The float value.</returns>
        /// <param name="settingsValueName">Settings value name.</param>
        public float GetFloatValue(SettingsValuesNames settingsValueName)
        {
            if (values == null || values.Length < settingsPositionsCount)
            {
                ResetSettings();
            }
            float result;
            try
            {
                result = float.Parse(values[(int)settingsValueName]);
            }
            catch (Exception)
            {
                // This will happen on first scene after hotfix update (settings will be deleted)
                ResetSettings();
                result = 0;
            }
            return result;
        }
        #endregion

        #region GetIntValue


        /// <summary>
        /// Gets the int value.
        /// </summary>
        /// <returns>The int value.</returns>
        /// <param name="settingsValueName">Settings value name.</param>
        public int GetIntValue(SettingsValuesNames settingsValueName)
        {
            if (values == null || values.Length < settingsPositionsCount)
            {
                ResetSettings();
            }
            int result;
            try
            {
                result = int.Parse(values[(int)settingsValueName]);
            }
            catch (Exception)
            {
                // This will happen on first scene after hotfix update (settings will be deleted)
                ResetSettings();
                result = 0;
            }
            return result;
        }
        #endregion

        #region GetBoolValue
        /// <summary>
        /// Gets the bool value.
        /// </summary>
        /// <returns><c>true</c>, if bool value was gotten, <c>false</c> otherwise.</returns>
        /// <param name="settingsValueName">Settings value name.</param>
        public bool GetBoolValue(SettingsValuesNames settingsValueName)
        {
            if (values == null || values.Length < settingsPositionsCount)
            {
                ResetSettings();
            }
            return values[(int)settingsValueName] == UIConstants.Bool(true);
        }
        #endregion

        #region GetStringValue
        /// <summary>
        /// Gets the string value.
        /// </summary>
        /// <returns>The string value.</returns>
        /// <param name="settingsValueName">Settings value name.</param>
        public string GetStringValue(SettingsValuesNames settingsValueName)
        {
            if (values == null)
            {
                ResetSettings();
            }
            string result;
            try
            {
                result = values[(int)settingsValueName];
            }
            catch (Exception)
            {
                // This will happen on first scene after hotfix update (settings will be deleted)
                ResetSettings();
                result = null;
            }
            return result;
        }
        #endregion

        #endregion

        #region Setters

        #region SetValue
        /// <summary>
        /// Sets the value.
        /// Notifies listeners about the change.
        /// </summary>
        /// <param name="settingsValueName">Settings value name</param>
        /// <param name="value">Value.</param>
        public void SetValue(SettingsValuesNames settingsValueName, float value)
        {
            values[(int)settingsValueName] = value + string.Empty;
            if (OnSettingsChange != null)
            {
                OnSettingsChange();
            }
        }

        /// <summary>
        /// Sets the value.
        /// Notifies listeners about the change.
        /// </summary>
        /// <param name="settingsValueName">Settings value name</param>
        /// <param name="value">Value.</param>
        public void SetValue(SettingsValuesNames settingsValueName, string value)
        {
            values[(int)settingsValueName] = value;
            if (OnSettingsChange != null)
            {
                OnSettingsChange();
            }
        }

        /// <summary>
        /// Sets the value.
        /// Notifies listeners about the change.
        /// </summary>
        /// <param name="settingsValueName">Settings value name</param>
        /// <param name="value">Value.</param>
        public void SetValue(SettingsValuesNames settingsValueName, int value)
        {
            values[(int)settingsValueName] = value + string.Empty;
            if (OnSettingsChange != null)
            {
                OnSettingsChange();
            }
        }

        /// <summary>
        /// Sets the value.
        /// Notifies listeners about the change.
        /// </summary>
        /// <param name="settingsValueName">Settings value name</param>
        /// <param name="value">Value.</param>
        public void SetValue(SettingsValuesNames settingsValueName, bool value)
        {
            values[(int)settingsValueName] = UIConstants.Bool(value);
            if (OnSettingsChange != null)
            {
                OnSettingsChange();
            }
        }
        #endregion

        #endregion
    }
}
