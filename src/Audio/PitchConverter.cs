using UnityEngine;

namespace Torvotor.Audio
{
    public static class PitchConverter
    {
        /// <summary>
        /// The pitch (playback speed) that raises a sound by the given number of semitones.
        /// </summary>
        public static float SemitoneToPitch(float semitones)
        {
            return Mathf.Pow(2f, semitones / 12f);
        }
    }
}
