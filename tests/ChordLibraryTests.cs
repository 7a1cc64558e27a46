/*
 * Drives the whole game through PlayerRun command scripts and checks the printed output for list
 * texts, chord button texts, info messages and the notes a strum sounds. Pick turns a key note and
 * a chord name into two taps, placed by their indexes in KeyNotes and Names. ChordButtons reads
 * the buttons from the last look. A second Play on the same PlayerRun sees what the first one
 * stored, which the add and delete test relies on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Torvotor.Tests
{
    public class ChordLibraryTests
    {
        const string Library = "tap Main Camera/GUI/DownMenu/ChordsLibrary";
        const string Add = "tap ChordsPanel/ChordsLibraryPanel/Add";
        const string Delete = "tap ChordsPanel/ChordsLibraryPanel/Delete";
        const string Strum = "drag -2 1.5 -2 -6";

        /// <summary>
        /// Kept in the order the key list shows its rows from the top, as the first test asserts,
        /// so an index here is a row number for Pick.
        /// </summary>
        static readonly string[] KeyNotes = { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B" };
        static readonly string[] Names = { "", "m", "7", "m7" };

        /// <summary>
        /// Taps a key note and a chord name in the library's lists: rows laid out 0.81 apart from y 0.75 (the
        /// selected first row, C major, is scaled down to 0.9 of its 0.9 height), the lists at x -7.26 and -5.26, 1.9
        /// further left when the chords panel holds more than six chords and takes two columns.
        /// </summary>
        static string[] Pick(string keyNote, string name, bool twoColumns = false)
        {
            float shift = twoColumns ? -1.9f : 0f;
            // For Pick("E", "7"), E is index 4 and 7 is index 2, giving taps at y 0.75 - 4 × 0.81
            // = -2.49 and 0.75 - 2 × 0.81 = -0.87. A note or name missing from the arrays gives
            // index -1, which puts the tap one row above the first.
            return new[]
            {
                string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", -7.26f + shift, 0.75f - 0.81f * Array.IndexOf(KeyNotes, keyNote)),
                string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", -5.26f + shift, 0.75f - 0.81f * Array.IndexOf(Names, name))
            };
        }

        /// <summary>
        /// The chord buttons' texts at the last look.
        /// </summary>
        static List<string> ChordButtons(string output)
        {
            // LastIndexOf keeps only the text from the last look on; output with no look gives -1,
            // and Substring then throws.
            return PlayerRun.Texts(output.Substring(output.LastIndexOf("> look")), "ChordsPanel/ChordButton");
        }

        [Fact]
        public void TheLibraryOpensOnTheActiveChordAndClosesByEscapeMenuButtonOrSettings()
        {
            // ChordButton4 is Dm among the six starting chords. Add right after opening fails as a
            // duplicate only if the library opened with Dm selected.
            string output = new PlayerRun().Play(
                "tap ChordsPanel/ChordButton4", Library, "look", Add, "key escape", "look",
                Library, "tap Main Camera/GUI/DownMenu/DownMenuButton", "look",
                Library, "tap Main Camera/GUI/DownMenu/Settings", "wait 1", "look");
            string[] looks = PlayerRun.Looks(output);

            Assert.Equal(KeyNotes, PlayerRun.Texts(looks[0], "KeysLibraryList"));
            Assert.Contains("This chord is already on your list.", PlayerRun.Texts(output, "UIMessaneInfo"));
            Assert.Empty(PlayerRun.Texts(looks[1], "LibraryList"));
            Assert.Empty(PlayerRun.Texts(looks[2], "LibraryList"));
            Assert.Empty(PlayerRun.Texts(looks[3], "LibraryList"));
            Assert.NotEmpty(PlayerRun.Texts(looks[3], "SettingsPanel"));
        }

        [Fact]
        public void PickingAUserChordInTheLibrarySelectsItAndTheListsScrollAndBounceBack()
        {
            string output = new PlayerRun().Play(
                new[] { Library }.Concat(Pick("E", "7")).Concat(new[]
                {
                    "look", "tap Main Camera/GUI/DownMenu/DownMenuButton", Strum,
                    Library, "drag -7.26 -1 -7.26 -7", "wait 2", "look", "drag -7.26 -4 -7.26 -2", "wait 2", "look"
                }).ToArray());
            string[] looks = PlayerRun.Looks(output);

            // The strum after picking E 7 and closing the menu sounds E7, so a chord picked in the
            // library becomes the active one.
            Assert.Equal("E4 B3 G#3 D3 B2 E2", PlayerRun.Notes(output, Strum));
            // the small guitar fingers E7 (020100) on the A and G strings
            Assert.Equal("13", string.Concat(Regex.Matches(looks[0], @"Fingers/Finger(\d) at").Select(match => match.Groups[1].Value)));
            // After a drag down past the list's start and a 2 second wait, C is near its resting
            // height, so the list bounced back.
            Assert.Contains("KeysLibraryList/List/LibButton/Text at -7.26 0.79: C\n", looks[1]);
            float scrolled = float.Parse(Regex.Match(looks[2], @"KeysLibraryList/List/LibButton/Text at -7.26 (\S+): C\n").Groups[1].Value, CultureInfo.InvariantCulture);
            Assert.True(scrolled > 2f);
        }

        [Fact]
        public void ChordsAreAddedUpToTwelveDeletedDownToOneAndRemembered()
        {
            PlayerRun run = new PlayerRun();
            List<string> commands = new List<string> { Library, Delete, "look" };
            foreach (string name in Names)
            {
                // The panel starts with six chords. Once D# is added it holds seven and takes two
                // columns, so every pick after the first passes twoColumns.
                commands.AddRange(Pick("D#", name, name != ""));
                commands.Add(Add);
            }
            commands.AddRange(Pick("C#", "", true));
            commands.AddRange(new[] { Add, "look", Add, "look" });
            commands.AddRange(Pick("C#", "m", true));
            commands.AddRange(new[] { Add });
            commands.AddRange(Pick("C#", "7", true));
            // C#m makes twelve, so adding C#7 fails with the limit message and the last look still
            // shows twelve buttons.
            commands.AddRange(new[] { Add, "look" });
            string added = run.Play(commands.ToArray());
            // Run on the same PlayerRun, this script sees the chords the first script stored.
            string restarted = run.Play("look");

            List<string> deleting = new List<string> { Library };
            // Each round deletes the first button. Eleven rounds leave only C#m, and the twelfth
            // is refused with the at-least-one message.
            for (int i = 0; i < 12; i++)
            {
                deleting.Add("tap ChordsPanel/ChordButton0");
                deleting.Add(Delete);
            }
            deleting.Add("look");
            string deleted = run.Play(deleting.ToArray());
            // Am, the last chord, deleted, then picked again in the lists (which stay on it: A major's row at y 0.75, m's at -0.15)
            string pickedDeleted = new PlayerRun().Play(
                "tap ChordsPanel/ChordButton5", Library, Delete, "tap -5.26 0.75", "tap -5.26 -0.15", "tap Main Camera/GUI/DownMenu/DownMenuButton", Strum);

            List<string> messages = PlayerRun.Texts(added, "UIMessaneInfo");
            // Distinct keeps first occurrences in their order, so the messages must first appear
            // in this order.
            Assert.Equal(new[] { "Select a chord to delete first.", "This chord is already on your list.", "You can have at most 12 chords." }, messages.Distinct());
            Assert.Equal(new[] { "G7", "F", "C", "E7", "Dm", "Am", "D#", "D#m", "D#7", "D#m7", "C#" }, PlayerRun.Texts(PlayerRun.Looks(added)[1], "ChordsPanel/ChordButton"));
            Assert.Equal(new[] { "G7", "F", "C", "E7", "Dm", "Am", "D#", "D#m", "D#7", "D#m7", "C#", "C#m" }, ChordButtons(added));
            Assert.Equal(ChordButtons(added), ChordButtons(restarted));
            Assert.Equal(new[] { "C#m" }, ChordButtons(deleted));
            Assert.Contains("You need at least one chord.", PlayerRun.Texts(deleted, "UIMessaneInfo"));
            // The strum gives the open-string notes also heard before any chord is chosen in the
            // chord mode tests, not A minor.
            Assert.Equal("E4 B3 G3 D3 A2 E2", PlayerRun.Notes(pickedDeleted, Strum));
        }
    }
}
