/*
 * Drives guitar playback on top of the shared AudioManager singleton. LoadSounds creates the sound
 * groups and audio sources once per process. LoadGuitarSoundsPackage chooses which folder backs
 * the fret sound group, and the instance methods play, mute and bend notes. Each of the six
 * strings owns four voices, so a new note starts on a fresh source while the previous one fades
 * out through its StringCoroutine. The voice index is string + 6 * flipArray[string], and Play,
 * PlayFretsSlide, StopString and the pitch methods all read that same per-string counter. Awake
 * must run before any instance call.
 */
using System.Collections.Generic;
using Torvotor.Audio;
using Torvotor.Guitar;
using SettingsValuesNames = Torvotor.Guitar.Settings.SettingsValuesNames;
using UnityEngine;

namespace Torvotor.Guitar
{
    public class GuitarAudioManager : MonoBehaviour
    {
        /// <summary>
        /// Static, so the groups and sources created by LoadSounds are made only once, however many
        /// managers exist or however often LoadSounds is called.
        /// </summary>
        private static bool soundsLoaded = false;
        /// <summary>
        /// NONE is the starting state; LoadGuitarSoundsPackage treats it, like any unmatched value,
        /// as a request for the LIGHT folder.
        /// </summary>
        public enum GuitarSoundsPackage
        {
            NONE,
            FUZZ,
            LIGHT
        }

        /// <summary>
        /// Four voices per string, laid out in blocks of six: index s + 6 * v is string s, voice v,
        /// so String0, String01, String02 and String03 sit at 0, 6, 12 and 18.
        /// InitStringsCoroutines and LoadSounds both depend on this order.
        /// </summary>
        private static AudioSourceNames[] stringAudioSources = new AudioSourceNames[]
        {
        AudioSourceNames.String0, AudioSourceNames.String1, AudioSourceNames.String2,
        AudioSourceNames.String3, AudioSourceNames.String4, AudioSourceNames.String5,
        AudioSourceNames.String01, AudioSourceNames.String11, AudioSourceNames.String21,
        AudioSourceNames.String31, AudioSourceNames.String41, AudioSourceNames.String51,
        AudioSourceNames.String02, AudioSourceNames.String12, AudioSourceNames.String22,
        AudioSourceNames.String32, AudioSourceNames.String42, AudioSourceNames.String52,
        AudioSourceNames.String03, AudioSourceNames.String13, AudioSourceNames.String23,
        AudioSourceNames.String33, AudioSourceNames.String43, AudioSourceNames.String53
        };

        /// <summary>
        /// Parallel to stringAudioSources: entry i fades the source at index i.
        /// </summary>
        private StringCoroutine[] stringCoroutineArray;
        private static AudioManager audioManager { get { return AudioManager.Instance; } }
        private GuitarSoundsPackage activeSoundsPackage = GuitarSoundsPackage.NONE;
        /// <summary>
        /// Current voice (0 to 3) for each string; it advances before each new note and wraps to 0
        /// after 3.
        /// </summary>
        private int[] flipArray = new int[6];
        public GuitarSoundsPackage ActiveSoundsPackage { get { return activeSoundsPackage; } }

        private void Awake()
        {
            InitStringsCoroutines();
        }
        /// <summary>
        /// Mutes the voice that was sounding over 0.25, advances this string's voice counter and
        /// plays the fret sound on the next voice, so the old note fades instead of being cut off.
        /// Example: string 2 with counter 0 mutes index 2, the counter becomes 1 and the note plays
        /// on index 8; with counter 3 it mutes index 20, wraps to 0 and plays on index 2.
        /// </summary>
        public void Play(FretTouchResult fretTouchResult)
        {
            stringCoroutineArray[fretTouchResult.StringIndex + 6 * flipArray[fretTouchResult.StringIndex]].Mute(0.25f);
            flipArray[fretTouchResult.StringIndex]++;
            if (flipArray[fretTouchResult.StringIndex] > 3)
            {
                flipArray[fretTouchResult.StringIndex] = 0;
            }
            audioManager.Play(GuitarSounds.GetFretSoundName(fretTouchResult), stringAudioSources[fretTouchResult.StringIndex + 6 * flipArray[fretTouchResult.StringIndex]], 0f, 1f);
            float val;
            audioManager.AudioMixerGetParameterValue(AudioManager.AudioMixerParameters.GuitarVolume, out val);
        }

        /// <summary>
        /// Mutes only the voice last started by Play or PlayFretsSlide on this string, over 0.5;
        /// earlier voices were already muted when the next note took over.
        /// </summary>
        public void StopString(int stringID)
        {
            stringCoroutineArray[stringID + 6 * flipArray[stringID]].Mute(0.5f);
        }

        /// <summary>
        /// Loads the jingle group on first use, then plays one of its sounds at random on the music
        /// source. Random.Range with ints excludes the upper bound, so any index from 0 to Count -
        /// 1 can come out; an empty group would still yield index 0, which is out of range.
        /// </summary>
        public void PlayRandomJingle()
        {
            if (audioManager.IsAudioSourceGroupLoaded(AudioSoundsGroupNames.JingleSoundGroup) == false)
            {
                audioManager.LoadAudioSourceGroup("Audio/Jingle", AudioSoundsGroupNames.JingleSoundGroup);
            }
            // Nothing plays while the ads manager is waiting for a full-screen ad.
            if(GameManager.Instance.AdsManager.WaitingForFullScreen == false)
            {
                List<Sound> sl = audioManager.GetAudioSoundsGroup(AudioSoundsGroupNames.JingleSoundGroup).audioSourceList;
                audioManager.Play(sl[Random.Range(0, sl.Count)].soundName, AudioSourceNames.Music, 0, 1);
            }
        }
        /// <summary>
        /// Relies on LoadSounds having loaded the strumming group, and picks one sound at random
        /// the same way PlayRandomJingle does.
        /// </summary>
        public void PlayRandomStrummingEffect()
        {
            List<Sound> sl = audioManager.GetAudioSoundsGroup(AudioSoundsGroupNames.StrummingSoundGroup).audioSourceList;
            audioManager.Play(sl[UnityEngine.Random.Range(0, sl.Count)].soundName, AudioSourceNames.StrummingEffectSource, 0, 1f);
        }
        public void StopAllSounds()
        {
            audioManager.StopAllAudioSources();
        }
        /// <summary>
        /// Order matters: the groups and sources must exist before InitVolumes writes the mixer
        /// levels. Each block of six sources is routed to the mixer groups String0 to String5, so
        /// all four voices of a string share one mixer group.
        /// </summary>
        public static void LoadSounds()
        {
            if (soundsLoaded == false)
            {
                soundsLoaded = true;
                audioManager.LoadAudioSourceGroup("Audio/Slide", AudioSoundsGroupNames.SlideSoundsGroup);
                audioManager.LoadAudioSourceGroup("Audio/StrummingEffects", AudioSoundsGroupNames.StrummingSoundGroup);

                audioManager.CreateAudioSource(AudioSourceNames.StrummingEffectSource, AudioMixerGroupsNames.Guitar, 1f);
                audioManager.CreateAudioSource(stringAudioSources[0], AudioMixerGroupsNames.String0, 1f);
                audioManager.CreateAudioSource(stringAudioSources[1], AudioMixerGroupsNames.String1, 1f);
                audioManager.CreateAudioSource(stringAudioSources[2], AudioMixerGroupsNames.String2, 1f);
                audioManager.CreateAudioSource(stringAudioSources[3], AudioMixerGroupsNames.String3, 1f);
                audioManager.CreateAudioSource(stringAudioSources[4], AudioMixerGroupsNames.String4, 1f);
                audioManager.CreateAudioSource(stringAudioSources[5], AudioMixerGroupsNames.String5, 1f);
                audioManager.CreateAudioSource(stringAudioSources[6], AudioMixerGroupsNames.String0, 1f);
                audioManager.CreateAudioSource(stringAudioSources[7], AudioMixerGroupsNames.String1, 1f);
                audioManager.CreateAudioSource(stringAudioSources[8], AudioMixerGroupsNames.String2, 1f);
                audioManager.CreateAudioSource(stringAudioSources[9], AudioMixerGroupsNames.String3, 1f);
                audioManager.CreateAudioSource(stringAudioSources[10], AudioMixerGroupsNames.String4, 1f);
                audioManager.CreateAudioSource(stringAudioSources[11], AudioMixerGroupsNames.String5, 1f);
                audioManager.CreateAudioSource(stringAudioSources[12], AudioMixerGroupsNames.String0, 1f);
                audioManager.CreateAudioSource(stringAudioSources[13], AudioMixerGroupsNames.String1, 1f);
                audioManager.CreateAudioSource(stringAudioSources[14], AudioMixerGroupsNames.String2, 1f);
                audioManager.CreateAudioSource(stringAudioSources[15], AudioMixerGroupsNames.String3, 1f);
                audioManager.CreateAudioSource(stringAudioSources[16], AudioMixerGroupsNames.String4, 1f);
                audioManager.CreateAudioSource(stringAudioSources[17], AudioMixerGroupsNames.String5, 1f);
                audioManager.CreateAudioSource(stringAudioSources[18], AudioMixerGroupsNames.String0, 1f);
                audioManager.CreateAudioSource(stringAudioSources[19], AudioMixerGroupsNames.String1, 1f);
                audioManager.CreateAudioSource(stringAudioSources[20], AudioMixerGroupsNames.String2, 1f);
                audioManager.CreateAudioSource(stringAudioSources[21], AudioMixerGroupsNames.String3, 1f);
                audioManager.CreateAudioSource(stringAudioSources[22], AudioMixerGroupsNames.String4, 1f);
                audioManager.CreateAudioSource(stringAudioSources[23], AudioMixerGroupsNames.String5, 1f);
                audioManager.CreateAudioSource(AudioSourceNames.Slide, AudioMixerGroupsNames.Effects, 1f);
                // Needs GameManager.Instance and its Settings to be available at this point.
                InitVolumes();
            }
        }

        /// <summary>
        /// Puts all 24 StringCoroutine components on one child object of this manager, each bound
        /// to the source at the same index.
        /// </summary>
        private void InitStringsCoroutines()
        {
            stringCoroutineArray = new StringCoroutine[24];
            GameObject go = new GameObject("StringsCoroutineObject");
            go.transform.parent = transform;
            for (int i = 0; i < 24; i++)
            {
                stringCoroutineArray[i] = go.gameObject.AddComponent<StringCoroutine>();
                stringCoroutineArray[i].stringAudioSource = stringAudioSources[i];
            }
        }

        /// <summary>
        /// Does nothing when the requested package is already active. Otherwise the old fret group
        /// is unloaded first and the new folder is loaded under the same group name. Because the
        /// field starts as NONE, a first call with NONE returns early and loads nothing; a later
        /// call with NONE loads LIGHT.
        /// </summary>
        public void LoadGuitarSoundsPackage(GuitarSoundsPackage packageName)
        {
            if (activeSoundsPackage != packageName)
            {
                if (audioManager.IsAudioSourceGroupLoaded(AudioSoundsGroupNames.FretSoundsGroup))
                {
                    audioManager.UnloadAudioSourceGroup(AudioSoundsGroupNames.FretSoundsGroup, true);
                }
                activeSoundsPackage = packageName;
                switch (packageName)
                {
                    case GuitarSoundsPackage.FUZZ:
                        audioManager.LoadAudioSourceGroup("Audio/Fuzz", AudioSoundsGroupNames.FretSoundsGroup);
                        break;
                    case GuitarSoundsPackage.LIGHT:
                        audioManager.LoadAudioSourceGroup("Audio/Light", AudioSoundsGroupNames.FretSoundsGroup);
                        break;
                    // Fallback for NONE or any other value: loads LIGHT and records LIGHT, so a
                    // later request for LIGHT is skipped.
                    default:
                        Debug.LogWarning("Failed to load " + packageName.ToString() + ". Default sounds package loaded.");
                        audioManager.LoadAudioSourceGroup("Audio/Light", AudioSoundsGroupNames.FretSoundsGroup);
                        activeSoundsPackage = GuitarSoundsPackage.LIGHT;
                        break;
                }
            }
        }

        /// <summary>
        /// Acts on the current voice only, as SetPitch does.
        /// </summary>
        public void ResetPitch(int stringIndex)
        {
            audioManager.SetPitch(stringAudioSources[stringIndex + 6 * flipArray[stringIndex]], 1f);
        }

        /// <summary>
        /// deltaY is passed to PitchConverter.SemitoneToPitch as a semitone offset, and the result
        /// goes to the voice now sounding on that string; a voice already replaced by a newer note
        /// keeps its old pitch.
        /// </summary>
        public void SetPitch(int stringIndex, float deltaY)
        {
            audioManager.SetPitch(stringAudioSources[stringIndex + 6 * flipArray[stringIndex]], PitchConverter.SemitoneToPitch(deltaY));
        }

        /// <summary>
        /// Starts only when the slide source is idle, so rapid calls don't restart a slide that is
        /// already playing. Each start gets a random detune of up to 0.66 semitone either way and
        /// plays at volume 0.5.
        /// </summary>
        public void PlayStringSlide(float slideSpeed = 25f)
        {
            if (audioManager.GetAudioSource(AudioSourceNames.Slide).isPlaying == false)
            {
                audioManager.SetPitch(AudioSourceNames.Slide, PitchConverter.SemitoneToPitch(UnityEngine.Random.Range(-0.66f, 0.66f)));
                audioManager.Play(GuitarSounds.GetSlideSoundName(slideSpeed), AudioSourceNames.Slide, 0f, 0.5f);
            }
        }

        /// <summary>
        /// Unlike PlayStringSlide, it does not check whether the slide source is busy; it uses a
        /// random speed from 5 to 75 and full volume.
        /// </summary>
        public void PlayChordButtonSlide()
        {
            float slideSpeed = UnityEngine.Random.Range(5f, 75f);
            audioManager.SetPitch(AudioSourceNames.Slide, PitchConverter.SemitoneToPitch(UnityEngine.Random.Range(-0.66f, 0.66f)));
            audioManager.Play(GuitarSounds.GetSlideSoundName(slideSpeed), AudioSourceNames.Slide, 0f, 1f);
        }

        public static void SetAudioMixerParameters(AudioManager.AudioMixerParameters volumeParameter, float value)
        {
            audioManager.AudioMixerSetParameter(volumeParameter, value);
        }
        /// <summary>
        /// Same voice rotation as Play, but the sound starts after GuitarSounds.slideStartDelay and
        /// at the caller's volume.
        /// </summary>
        public void PlayFretsSlide(FretTouchResult fretTouchResult, float volume)
        {
            stringCoroutineArray[fretTouchResult.StringIndex + 6 * flipArray[fretTouchResult.StringIndex]].Mute(0.25f);
            flipArray[fretTouchResult.StringIndex]++;
            if (flipArray[fretTouchResult.StringIndex] > 3)
            {
                flipArray[fretTouchResult.StringIndex] = 0;
            }
            audioManager.Play(GuitarSounds.GetFretSoundName(fretTouchResult), stringAudioSources[fretTouchResult.StringIndex + 6 * flipArray[fretTouchResult.StringIndex]], GuitarSounds.slideStartDelay, volume);
        }
        /// <summary>
        /// Only MasterVolume and GuitarVolume map to mixer parameters; any other settings value is
        /// logged and ignored.
        /// </summary>
        public static void SetVolume(SettingsValuesNames settingsValueName, float value)
        {
            switch (settingsValueName)
            {
                case SettingsValuesNames.MasterVolume:
                    SetAudioMixerParameters(AudioManager.AudioMixerParameters.MasterVolume, value);
                    break;
                case SettingsValuesNames.GuitarVolume:
                    SetAudioMixerParameters(AudioManager.AudioMixerParameters.GuitarVolume, value);
                    break;
                default:
                    Debug.LogWarning(settingsValueName + " is not volume parameter");
                    break;
            }
        }

        /// <summary>
        /// Copies the saved master and guitar volumes from settings into the mixer.
        /// </summary>
        public static void InitVolumes()
        {
            SetAudioMixerParameters(AudioManager.AudioMixerParameters.MasterVolume, GameManager.Instance.Settings.GetFloatValue(SettingsValuesNames.MasterVolume));
            SetAudioMixerParameters(AudioManager.AudioMixerParameters.GuitarVolume, GameManager.Instance.Settings.GetFloatValue(SettingsValuesNames.GuitarVolume));
        }

        /// <summary>
        /// Unity calls this after each scene load; it sets the six per-string mixer volume
        /// parameters to 0 for the new scene.
        /// </summary>
        void OnLevelWasLoaded(int level)
        {
            audioManager.AudioMixerSetParameter(AudioManager.AudioMixerParameters.String0Volume, 0f);
            audioManager.AudioMixerSetParameter(AudioManager.AudioMixerParameters.String1Volume, 0f);
            audioManager.AudioMixerSetParameter(AudioManager.AudioMixerParameters.String2Volume, 0f);
            audioManager.AudioMixerSetParameter(AudioManager.AudioMixerParameters.String3Volume, 0f);
            audioManager.AudioMixerSetParameter(AudioManager.AudioMixerParameters.String4Volume, 0f);
            audioManager.AudioMixerSetParameter(AudioManager.AudioMixerParameters.String5Volume, 0f);
        }
    }
}
