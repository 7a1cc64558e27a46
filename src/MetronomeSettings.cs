using System;
using System.Xml.Serialization;
using Torvotor.Guitar;
using UnityEngine;

/// <summary>
/// The metronome's stored settings.
/// </summary>
[Serializable]
public class MetronomeSettings
{
    /// <summary>
    /// True in the chord mode, where the metronome shares the strumming's tempo (set by each mode's GUI manager).
    /// </summary>
    [XmlIgnore]
    public bool chordMode;

    public int metronomeMetrumUp = 3;                                 // the metre counter of MetrumSwitch: 3 is 4 beats
    public int metronomeMetrumDown = 4;
    public int metronomeTempo = 120;                                  // the metronome's own tempo (outside the chord mode)
    public float metronomeVolume = 1f;
    public int metronomeWhichSound = 0;
    public bool beforemetOFFtap = true;
    public Vector3 oldmetOFFposition = new Vector3(6f, 2.5f, -1f);

    /// <summary>
    /// The metronome's tempo: in the chord mode the game's tempo setting, otherwise its own.
    /// </summary>
    [XmlIgnore]
    public int MetronomeTempo
    {
        get
        {
            if (chordMode)
            {
                return GameManager.Instance.Settings.GetIntValue(Settings.SettingsValuesNames.Tempo);
            }
            return metronomeTempo;
        }
        set
        {
            if (chordMode)
            {
                GameManager.Instance.Settings.SetValue(Settings.SettingsValuesNames.Tempo, value);
            }
            else
            {
                metronomeTempo = value;
            }
        }
    }
}
