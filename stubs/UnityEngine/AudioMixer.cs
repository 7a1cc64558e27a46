// Stand-in for Unity's UnityEngine.Audio mixer assets: an AudioMixer with exposed float parameters (default 0 dB)
// and its groups, made on demand by name. Nothing is mixed; a parameter's change is reported as a line
// ("mixer: ...") through Engine.Logged.
using System.Collections.Generic;
using System.Globalization;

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

        // A level that changes is heard: reported as a line.
        public bool SetFloat(string name, float value)
        {
            float old;
            GetFloat(name, out old);
            if (Mathf.Abs(value - old) >= 0.05f)
            {
                Engine.Log(string.Format(CultureInfo.InvariantCulture, "mixer: {0} {1:0.0}", name, value));
            }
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
