using System;
using System.Collections.Generic;
using UnityEngine;

namespace Torvotor.Audio
{
    /// <summary>
    /// A clip and the name it is played by.
    /// </summary>
    [Serializable]
    public class Sound
    {
        public string soundName;
        public AudioClip clip;
    }

    /// <summary>
    /// The sounds of one group.
    /// </summary>
    [Serializable]
    public class AudioSoundsGroup
    {
        public List<Sound> audioSourceList = new List<Sound>();
    }
}
