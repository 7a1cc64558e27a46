// Stand-in for Unity's audio playback (nothing is heard): AudioClip (silent, 1 s), AudioSource and AudioSettings.
// Starting and stopping a sound and bending a sounding one are reported as log lines ("sound: ...", "stop: ...",
// "pitch: ...") through Engine.Logged.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Stand-in only: a silent clip with the given name.
        public AudioClip(string name)
        {
            this.name = name;
        }

        public float length
        {
            // Every clip lasts one second in this stub, unlike Unity, where length is the clip's
            // real duration in seconds.
            get { return 1f; }
        }
    }

    public static class AudioSettings
    {
        public static double dspTime
        {
            get { return Engine.Now; }
        }
    }

    public class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> pending = new List<AudioSource>();

        [SerializeField]
        private AudioClip m_Clip;
        [SerializeField]
        private float m_Volume = 1f;
        [SerializeField]
        private float m_Pitch = 1f;
        [SerializeField]
        private AudioMixerGroup m_OutputAudioMixerGroup;

        private enum State
        {
            Stopped,
            Pending,
            Sounding,
        }

        private State state;
        private double startTime;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        // A sounding source whose pitch changes (a bend) is heard changing: reported as a line.
        public float pitch
        {
            set
            {
                if (Mathf.Abs(value - m_Pitch) >= 0.005f && isPlaying && state == State.Sounding)
                {
                    Engine.Log(string.Format(CultureInfo.InvariantCulture, "pitch: {0} {1:0.00}", gameObject.name, value));
                }
                m_Pitch = value;
            }
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            set { m_OutputAudioMixerGroup = value; }
        }

        // True from Play (or PlayDelayed / PlayScheduled) until the clip has run out at the current pitch, or Stop.
        public bool isPlaying
        {
            get
            {
                if (state == State.Sounding && m_Pitch != 0f && m_Clip != null &&
                    Engine.Now >= startTime + m_Clip.length / Mathf.Abs(m_Pitch) - 1e-9)
                {
                    state = State.Stopped;
                }
                return state != State.Stopped;
            }
        }

        public void Play()
        {
            if (!CanPlay())
            {
                return;
            }
            pending.Remove(this);
            startTime = Engine.Now;
            Sound();
        }

        public void PlayDelayed(float delay)
        {
            PlayScheduled(Engine.Now + delay);
        }

        public void PlayScheduled(double time)
        {
            if (!CanPlay())
            {
                return;
            }
            state = State.Pending;
            startTime = time;
            if (!pending.Contains(this))
            {
                pending.Add(this);
            }
        }

        public void Stop()
        {
            pending.Remove(this);
            if (isPlaying)
            {
                Engine.Log("stop: " + gameObject.name);
            }
            state = State.Stopped;
        }

        private bool CanPlay()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return false;
            }
            return m_Clip != null;
        }

        private void Sound()
        {
            state = State.Sounding;
            Engine.Log(string.Format(CultureInfo.InvariantCulture, "sound: {0} on {1} volume {2:0.00} pitch {3:0.00}",
                m_Clip.name, gameObject.name, m_Volume, m_Pitch));
        }

        internal override void EngineEnable()
        {
            if (m_Clip != null)
            {
                // Enabling a source that has a clip always starts it in this stub, while Unity
                // does so only when playOnAwake is set, and this stub has no playOnAwake.
                Play();
            }
        }

        internal override void EngineDisable()
        {
            pending.Remove(this);
            state = State.Stopped;
        }

        // The frame's audio phase: delayed and scheduled sources whose time has come start sounding.
        internal static void StartDue()
        {
            foreach (AudioSource s in pending.ToArray())
            {
                if (s.isDestroyed || s.state != State.Pending || s.m_Clip == null)
                {
                    pending.Remove(s);
                    continue;
                }
                // A delayed or scheduled source starts only at the frame's audio phase, so its
                // start is rounded to frames, unlike Unity, which schedules on the audio clock to
                // the sample.
                if (Engine.Now >= s.startTime - 1e-9)
                {
                    pending.Remove(s);
                    s.Sound();
                }
            }
        }
    }
}
