/*
 * Plays the guitar's chord mode through PlayerRun scripts and checks the notes printed for strums,
 * single strings and finger picking, together with the vibration and sounds. It then checks how
 * Chord parses a fret string. Parse builds the ChordXmlData for that, keeping everything but the
 * frets fixed.
 */
using Torvotor.Guitar;
using Xunit;

namespace Torvotor.Tests
{
    public class ChordModeTests
    {
        const string Strum = "drag -2 1.5 -2 -6";
        /// <summary>
        /// A tap on one string: open it sounds A2, and with C chosen it sounds C3, as the second
        /// test asserts.
        /// </summary>
        const string FifthString = "tap 0 -4.2";

        [Fact]
        public void StrumSoundsTheChosenChordNamesItsNotesAndVibratesWhenAsked()
        {
            string output = new PlayerRun().Play(
                Strum, "tap ChordsPanel/ChordButton2", Strum, "look",
                "tap Main Camera/GUI/DownMenu/Settings", "wait 1", "tap SettingsPanel(Clone)/Vibrations", "tap 0 1");

            Assert.Equal("E4 B3 G3 D3 A2 E2", PlayerRun.Notes(output, Strum));
            // Cutting the output at ChordButton2 makes Notes read the strum after C is chosen
            // rather than the first strum.
            Assert.Equal("E4 C4 G3 E3 C3 E2", PlayerRun.Notes(output.Substring(output.IndexOf("ChordButton2")), Strum));
            Assert.Contains("C3", PlayerRun.Texts(output, "FretNameInfo"));
            Assert.DoesNotContain("vibrate", output.Substring(0, output.IndexOf("SettingsPanel(Clone)/Vibrations\n")));
            Assert.Contains("vibrate", output.Substring(output.IndexOf("> tap 0 1")));
        }

        [Fact]
        public void AChosenChordReleasesThePreviousClearsOnASecondPressAndIsRemembered()
        {
            PlayerRun run = new PlayerRun();
            string output = run.Play(
                "tap ChordsPanel/ChordButton0", "tap ChordsPanel/ChordButton2", "tap ChordsPanel/ChordButton0", Strum,
                "tap ChordsPanel/ChordButton0", FifthString, "tap ChordsPanel/ChordButton2");
            // A second Play on the same run still has C, the last chosen chord, active.
            string restarted = run.Play(FifthString);

            Assert.Contains("sound: Slide", output.Substring(output.IndexOf("ChordButton0"), 200));
            // Pressing ChordButton0 again after ChordButton2 releases C and makes G7 active, so
            // the strum sounds G7.
            Assert.Equal("F4 B3 G3 D3 B2 G2", PlayerRun.Notes(output, Strum));
            Assert.Equal("A2", PlayerRun.Notes(output, FifthString));
            Assert.Equal("C3", PlayerRun.Notes(restarted, FifthString));
        }

        [Fact]
        public void FingerPickingPlaysTheLowestSoundedStringForMutedBassStrings()
        {
            string output = new PlayerRun().Play(
                "tap ChordsPanel/ChordButton4", "press Main Camera/GUI/StrummingMenu/Strumming3Button", "wait 2.1", "release");

            // Dm mutes the two low strings. Wherever the pattern asks for them it plays D3, the
            // lowest string Dm sounds.
            Assert.StartsWith("D3 D3 A3 D4 F4 D4 A3 D3 D3", PlayerRun.Notes(output, "press") + " " + PlayerRun.Notes(output, "wait 2.1"));
        }

        [Fact]
        public void FretStringsParseLowEFirstWithMutedAndBadValues()
        {
            Assert.Equal(new[] { -1, 3, 2, 0, 1, 0 }, Parse("X 3 2 0 1 0").FretPositions);
            Assert.Equal(new[] { -1, -1, 0, 2, 3, 2 }, Parse("x x 0 2 3 2").FretPositions);
            // Letters, 25 and -1 all become PARSE_ERROR; only X, in either case, marks a muted
            // string as -1.
            Assert.Equal(new[] { 3, Chord.PARSE_ERROR, Chord.PARSE_ERROR, Chord.PARSE_ERROR, 0, 3 }, Parse("3 Q 25 -1 0 3").FretPositions);
            // A string of five values leaves all six frets at 0.
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 0 }, Parse("3 2 0 0 0").FretPositions);
            Assert.Equal(2, Parse("X 3 2 4 2 X").FirstFretIndex);
        }

        static Chord Parse(string fretPositions)
        {
            ChordXmlData data = new ChordXmlData();
            data.keynote = "C";
            data.name = "";
            data.derivation = 1;
            data.fretPositions = fretPositions;
            return new Chord(data);
        }
    }
}
