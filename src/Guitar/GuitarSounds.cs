namespace Torvotor.Guitar
{
    /// <summary>
    /// Names of the guitar's sound clips: the note of a fret and the slide sounds.
    /// </summary>
    public static class GuitarSounds
    {
        /// <summary>
        /// Delay of the fret sound after the slide sound starts.
        /// </summary>
        public const float slideStartDelay = 0.05f;

        private static readonly string[] noteNames = new string[]
        {
            "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B"
        };

        // MIDI numbers of the open strings: E4, B3, G3, D3, A2, E2 (string 0 is the high E)
        private static readonly int[] openStringNotes = new int[] { 64, 59, 55, 50, 45, 40 };

        // upper bounds of the slide speeds for the clips Slide1 ... Slide4; faster ones use Slide5
        private static readonly float[] slideSpeedLimits = new float[] { 15f, 30f, 45f, 60f };

        /// <summary>
        /// The note of the touched fret, e.g. "E4" or "F#4"; a muted string (fret -1) sounds open.
        /// </summary>
        public static string GetFretSoundName(FretTouchResult fretTouchResult)
        {
            int note = openStringNotes[fretTouchResult.StringIndex] + System.Math.Max(fretTouchResult.FretIndex, 0);
            return noteNames[note % 12] + (note / 12 - 1);
        }

        /// <summary>
        /// The slide clip for the slide speed, from "Slide1" (slowest) to "Slide5" (fastest).
        /// </summary>
        public static string GetSlideSoundName(float slideSpeed)
        {
            int index = 0;
            while (index < slideSpeedLimits.Length && slideSpeed >= slideSpeedLimits[index])
            {
                index++;
            }
            return "Slide" + (index + 1);
        }
    }
}
