using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Torvotor.Audio
{
    /// <summary>
    /// Plays the game's sounds: named audio sources (children of this object, routed to the main mixer's groups),
    /// groups of clips loaded from Resources folders, and the mixer's exposed parameters.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// The main mixer's exposed parameters (dB).
        /// </summary>
        public enum AudioMixerParameters
        {
            MasterVolume,
            GuitarVolume,
            String0Volume,
            String1Volume,
            String2Volume,
            String3Volume,
            String4Volume,
            String5Volume
        }

        private const string MixerPath = "Audio/MainMixer";
        private const string SoundsFolder = "Audio/";

        private static AudioManager instance;
        public static AudioManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject audioManagerObject = new GameObject("AudioManager");
                    DontDestroyOnLoad(audioManagerObject);
                    instance = audioManagerObject.AddComponent<AudioManager>();
                }
                return instance;
            }
        }

        private AudioMixer mixer;
        private Dictionary<AudioSourceNames, AudioSource> audioSources = new Dictionary<AudioSourceNames, AudioSource>();
        private Dictionary<AudioSoundsGroupNames, AudioSoundsGroup> soundsGroups = new Dictionary<AudioSoundsGroupNames, AudioSoundsGroup>();

        private AudioMixer Mixer
        {
            get
            {
                if (mixer == null)
                {
                    mixer = Resources.Load<AudioMixer>(MixerPath);
                }
                return mixer;
            }
        }

        #region Audio sources
        /// <summary>
        /// Makes the named source, routed to the mixer group, at that volume.
        /// </summary>
        public void CreateAudioSource(AudioSourceNames sourceName, AudioMixerGroupsNames groupName, float volume)
        {
            AudioSource audioSource = GetAudioSource(sourceName);
            audioSource.outputAudioMixerGroup = Mixer.FindMatchingGroups(groupName.ToString())[0];
            audioSource.volume = volume;
        }

        /// <summary>
        /// The named source; one not created yet is made plain (not routed to a mixer group).
        /// </summary>
        public AudioSource GetAudioSource(AudioSourceNames sourceName)
        {
            AudioSource audioSource;
            if (!audioSources.TryGetValue(sourceName, out audioSource) || audioSource == null)
            {
                GameObject sourceObject = new GameObject(sourceName.ToString());
                sourceObject.transform.parent = transform;
                audioSource = sourceObject.AddComponent<AudioSource>();
                audioSources[sourceName] = audioSource;
            }
            return audioSource;
        }

        public void SetPitch(AudioSourceNames sourceName, float pitch)
        {
            GetAudioSource(sourceName).pitch = pitch;
        }

        public void Stop(AudioSourceNames sourceName)
        {
            GetAudioSource(sourceName).Stop();
        }

        public void StopAllAudioSources()
        {
            foreach (AudioSource audioSource in audioSources.Values)
            {
                if (audioSource != null)
                {
                    audioSource.Stop();
                }
            }
        }
        #endregion

        #region Sounds groups
        /// <summary>
        /// Loads every clip of the Resources folder as the group's sounds, named after the clips.
        /// </summary>
        public void LoadAudioSourceGroup(string folder, AudioSoundsGroupNames groupName)
        {
            AudioSoundsGroup soundsGroup = new AudioSoundsGroup();
            foreach (AudioClip clip in Resources.LoadAll<AudioClip>(folder))
            {
                Sound sound = new Sound();
                sound.soundName = clip.name;
                sound.clip = clip;
                soundsGroup.audioSourceList.Add(sound);
            }
            if (soundsGroup.audioSourceList.Count == 0)
            {
                Debug.LogWarning("No sounds in " + folder);
            }
            soundsGroups[groupName] = soundsGroup;
        }

        /// <summary>
        /// Loads the group from Audio/&lt;group name&gt;; a group already loaded is loaded again only if reload is true.
        /// </summary>
        public void LoadAudioSourceGroup(AudioSoundsGroupNames groupName, bool reload)
        {
            if (!reload && IsAudioSourceGroupLoaded(groupName))
            {
                return;
            }
            LoadAudioSourceGroup(SoundsFolder + groupName, groupName);
        }

        public bool IsAudioSourceGroupLoaded(AudioSoundsGroupNames groupName)
        {
            return soundsGroups.ContainsKey(groupName);
        }

        /// <summary>
        /// Forgets the group's sounds; if stopSources is true, also stops the sources playing them.
        /// </summary>
        public void UnloadAudioSourceGroup(AudioSoundsGroupNames groupName, bool stopSources)
        {
            AudioSoundsGroup soundsGroup;
            if (!soundsGroups.TryGetValue(groupName, out soundsGroup))
            {
                return;
            }
            if (stopSources)
            {
                foreach (AudioSource audioSource in audioSources.Values)
                {
                    if (audioSource != null && soundsGroup.audioSourceList.Exists(sound => sound.clip == audioSource.clip))
                    {
                        audioSource.Stop();
                    }
                }
            }
            soundsGroups.Remove(groupName);
        }

        /// <summary>
        /// The loaded group, or null.
        /// </summary>
        public AudioSoundsGroup GetAudioSoundsGroup(AudioSoundsGroupNames groupName)
        {
            AudioSoundsGroup soundsGroup;
            soundsGroups.TryGetValue(groupName, out soundsGroup);
            return soundsGroup;
        }

        /// <summary>
        /// The clip of that name in the loaded groups, or null.
        /// </summary>
        private AudioClip FindClip(string soundName)
        {
            foreach (AudioSoundsGroup soundsGroup in soundsGroups.Values)
            {
                foreach (Sound sound in soundsGroup.audioSourceList)
                {
                    if (sound.soundName == soundName)
                    {
                        return sound.clip;
                    }
                }
            }
            Debug.LogWarning("Sound " + soundName + " is not loaded");
            return null;
        }
        #endregion

        #region Playing
        /// <summary>
        /// Plays the sound on the source at that volume, after the delay (seconds).
        /// </summary>
        public void Play(string soundName, AudioSourceNames sourceName, float delay, float volume)
        {
            AudioClip clip = FindClip(soundName);
            if (clip == null)
            {
                return;
            }
            AudioSource audioSource = GetAudioSource(sourceName);
            audioSource.clip = clip;
            audioSource.volume = volume;
            if (delay > 0f)
            {
                audioSource.PlayDelayed(delay);
            }
            else
            {
                audioSource.Play();
            }
        }

        /// <summary>
        /// Plays the sound on the source at that time of the audio clock (AudioSettings.dspTime).
        /// </summary>
        public void PlayScheduled(AudioSourceNames sourceName, double dspTime, SoundNames sound)
        {
            AudioClip clip = FindClip(sound.ToString());
            if (clip == null)
            {
                return;
            }
            AudioSource audioSource = GetAudioSource(sourceName);
            audioSource.clip = clip;
            audioSource.PlayScheduled(dspTime);
        }
        #endregion

        #region Mixer
        public void AudioMixerSetParameter(AudioMixerParameters parameter, float value)
        {
            Mixer.SetFloat(parameter.ToString(), value);
        }

        public void AudioMixerGetParameterValue(AudioMixerParameters parameter, out float value)
        {
            Mixer.GetFloat(parameter.ToString(), out value);
        }
        #endregion
    }
}
