namespace Torvotor.Audio
{
    /// <summary>
    /// The named audio sources: four per guitar string (so that a string's notes can ring over one another),
    /// the effects, the music and the metronome's eight.
    /// </summary>
    public enum AudioSourceNames
    {
        String0,
        String1,
        String2,
        String3,
        String4,
        String5,
        String01,
        String11,
        String21,
        String31,
        String41,
        String51,
        String02,
        String12,
        String22,
        String32,
        String42,
        String52,
        String03,
        String13,
        String23,
        String33,
        String43,
        String53,
        StrummingEffectSource,
        Slide,
        Music,
        MetronomAudioSource1,
        MetronomAudioSource2,
        MetronomAudioSource3,
        MetronomAudioSource4,
        MetronomAudioSource5,
        MetronomAudioSource6,
        MetronomAudioSource7,
        MetronomAudioSource8
    }

    /// <summary>
    /// The groups of sounds loaded together.
    /// </summary>
    public enum AudioSoundsGroupNames
    {
        FretSoundsGroup,
        SlideSoundsGroup,
        StrummingSoundGroup,
        JingleSoundGroup,
        MetronomSoundGroup1,
        MetronomSoundGroup2
    }

    /// <summary>
    /// The main mixer's groups.
    /// </summary>
    public enum AudioMixerGroupsNames
    {
        Guitar,
        String0,
        String1,
        String2,
        String3,
        String4,
        String5,
        Effects
    }

    /// <summary>
    /// The metronome's sounds (the names of their clips).
    /// </summary>
    public enum SoundNames
    {
        ClassMet,
        AkcentMClass,
        AkcentSClass,
        CowBell,
        AkcentMBell,
        AkcentSBell,
        Wood,
        AkcentMWood,
        AkcentSWood
    }
}
