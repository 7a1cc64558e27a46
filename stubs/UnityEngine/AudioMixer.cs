// Stand-in for Unity's UnityEngine.Audio mixer assets: an AudioMixer with exposed float parameters (default 0 dB)
// and its groups, made on demand by name. Nothing is mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        private readonly Dictionary<string, AudioMixerGroup> groups = new Dictionary<string, AudioMixerGroup>();

        internal AudioMixer(string name)
        {
            this.name = name;
        }

        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            if (!parameters.TryGetValue(name, out value))
            {
                value = 0f;
            }
            return true;
        }

        // One group per path, named after its last part.
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            AudioMixerGroup group;
            if (!groups.TryGetValue(subPath, out group))
            {
                string[] parts = subPath.Split('/');
                group = new AudioMixerGroup(parts[parts.Length - 1]);
                groups[subPath] = group;
            }
            return new[] { group };
        }
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup(string name)
        {
            this.name = name;
        }
    }
}
