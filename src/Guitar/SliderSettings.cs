using UnityEngine;
using UnityEngine.UI;

namespace Torvotor.Guitar
{
    /// <summary>
    /// A slider of a settings panel: shows a number setting and stores its changes.
    /// </summary>
    public class SliderSettings : MonoBehaviour
    {
        public Settings.SettingsValuesNames settingsValueName;

        private Slider slider;

        public int GetSliderValue()
        {
            return (int)slider.value;
        }

        private void Awake()
        {
            slider = GetComponent<Slider>();
        }

        private void OnEnable()
        {
            // each time the panel shows: the setting may have changed meanwhile (e.g. the metronome's tempo)
            slider.value = GameManager.Instance.Settings.GetFloatValue(settingsValueName);
        }

        private void Start()
        {
            slider.onValueChanged.AddListener(ValueChanged);
        }

        private void ValueChanged(float value)
        {
            if (settingsValueName == Settings.SettingsValuesNames.Tempo)
            {
                GameManager.Instance.Settings.SetValue(settingsValueName, (int)value);
            }
            else
            {
                GameManager.Instance.Settings.SetValue(settingsValueName, value);
            }

            if (settingsValueName == Settings.SettingsValuesNames.MasterVolume
                || settingsValueName == Settings.SettingsValuesNames.GuitarVolume)
            {
                GuitarAudioManager.SetVolume(settingsValueName, value);
            }
        }
    }
}
