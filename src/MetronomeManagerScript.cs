using Torvotor.Guitar;
using Torvotor.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the metronome's settings: loads them on wake, saves them, and in the chord mode keeps the metronome's
/// tempo the game's tempo setting (the strumming's).
/// </summary>
public class MetronomeManagerScript : MonoBehaviour
{
    private const string SettingsKey = "MetronomeSettings";
    private const string TempoSliderPath = "TapVolume_Side/SliderTempo";

    private static MetronomeManagerScript instance;

    public MetronomeSettings settings;

    private bool started;
    private int lastTempo;                                            // the game's tempo last shown on the metronome

    public static MetronomeManagerScript Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
        settings = LoadSettings();
        // the mode's GUI manager sets it again on start; set here so the metronome's own start already knows it
        settings.chordMode = GameManager.Instance.CurrentScene == GameManager.Scenes.ChordModeScene;
    }

    private void Start()
    {
        started = true;
        lastTempo = settings.MetronomeTempo;
    }

    private void OnEnable()
    {
        Settings.OnSettingsChange += UpdateTempo;
        if (started)
        {
            UpdateTempo();
        }
    }

    private void OnDisable()
    {
        Settings.OnSettingsChange -= UpdateTempo;
    }

    public void SaveSettings()
    {
        PlayerPrefsXml.Save(SettingsKey, settings);
        if (settings.chordMode)
        {
            // in the chord mode the metronome's tempo is the game's
            GameManager.Instance.SaveSettings();
        }
    }

    /// <summary>
    /// In the chord mode: when the game's tempo setting has changed (e.g. in the settings panel), shows it on the
    /// metronome's tempo slider, which sets the metronome's tempo; so the metronome and the strumming keep one tempo.
    /// </summary>
    public void UpdateTempo()
    {
        if (settings.chordMode)
        {
            int tempo = settings.MetronomeTempo;
            MetronomGUIController guiController = GetComponentInChildren<MetronomGUIController>();
            if (tempo != lastTempo && guiController)
            {
                lastTempo = tempo;
                Slider tempoSlider = guiController.transform.Find(TempoSliderPath).GetComponent<Slider>();
                if ((int)tempoSlider.value != tempo)
                {
                    tempoSlider.value = tempo;
                }
            }
        }
    }

    private static MetronomeSettings LoadSettings()
    {
        return PlayerPrefsXml.Load<MetronomeSettings>(SettingsKey) ?? new MetronomeSettings();
    }
}
