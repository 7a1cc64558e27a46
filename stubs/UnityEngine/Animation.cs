// Stand-in for Unity's legacy animation (Animation, AnimationState, AnimationClip): nothing is animated, but the
// states keep time, speed and playing flags, advanced once a frame by the engine (clips last 1 s).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4,
    }

    public class AnimationClip : Object
    {
        public bool legacy { get; set; }

        public float length
        {
            // Every clip lasts 1 s in this stub, unlike Unity, where length is the clip's real
            // duration in seconds.
            get { return 1f; }
        }
    }

    public class AnimationState
    {
        internal bool playing;

        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        public AnimationClip clip { get; private set; }
        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }

        public float length
        {
            get { return clip != null ? clip.length : 0f; }
        }
    }

    public class Animation : Behaviour
    {
        private static readonly List<Animation> playingAnimations = new List<Animation>();

        [SerializeField]
        private AnimationClip m_Clip;
        [SerializeField]
        private List<AnimationClip> m_Clips = new List<AnimationClip>();
        [SerializeField]
        private List<string> m_ClipNames = new List<string>();

        private List<AnimationState> states;

        // Setting the clip also registers its state under the clip's name.
        public AnimationClip clip
        {
            get { return m_Clip; }
            set
            {
                m_Clip = value;
                if (value != null && this[value.name] == null)
                {
                    AddClip(value, value.name);
                }
            }
        }

        private List<AnimationState> States
        {
            get
            {
                if (states == null)
                {
                    states = new List<AnimationState>();
                    for (int i = 0; i < m_Clips.Count; i++)
                    {
                        states.Add(new AnimationState(m_Clips[i], m_ClipNames[i]));
                    }
                }
                return states;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in States)
                {
                    if (s.name == name)
                    {
                        return s;
                    }
                }
                return null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState existing = this[newName];
            if (existing != null)
            {
                States.Remove(existing);
                int i = m_ClipNames.IndexOf(newName);
                m_ClipNames.RemoveAt(i);
                m_Clips.RemoveAt(i);
            }
            m_Clips.Add(clip);
            m_ClipNames.Add(newName);
            States.Add(new AnimationState(clip, newName));
        }

        public bool Play()
        {
            return Play(PlayMode.StopSameLayer);
        }

        public bool Play(PlayMode mode)
        {
            return m_Clip != null && Play(m_Clip.name, mode);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        // Plays from the state's current time (set time and a negative speed to play backwards). All states share
        // one layer, so both modes stop the others.
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The animation state " + animation +
                                 " could not be played because it couldn't be found!");
                return false;
            }
            if (!isActiveAndEnabled)
            {
                return false;
            }
            foreach (AnimationState s in States)
            {
                s.playing = s == state;
            }
            if (!playingAnimations.Contains(this))
            {
                playingAnimations.Add(this);
            }
            return true;
        }

        internal override void EngineDisable()
        {
            foreach (AnimationState s in States)
            {
                s.playing = false;
                s.time = 0f;
            }
        }

        // Advances the playing states; a state that runs past either end stops and rewinds.
        internal static void AdvanceAll(float deltaTime)
        {
            foreach (Animation a in playingAnimations.ToArray())
            {
                if (a.isDestroyed || !a.isActiveAndEnabled)
                {
                    playingAnimations.Remove(a);
                    continue;
                }
                bool any = false;
                foreach (AnimationState s in a.States)
                {
                    if (!s.playing)
                    {
                        continue;
                    }
                    s.time += deltaTime * s.speed;
                    if (s.time > s.length || s.time < 0f)
                    {
                        s.playing = false;
                        s.time = 0f;
                    }
                    any |= s.playing;
                }
                if (!any)
                {
                    playingAnimations.Remove(a);
                }
            }
        }
    }
}
