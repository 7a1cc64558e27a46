/*
 * Drives the metronome panel through PlayerRun scripts and checks three kinds of printed output.
 * Texts reads the texts under a path at a given look. Clicks turns the metronome's sound lines
 * after a command into "clip@time" strings. Gaps gives the spacing of those times, so a tempo can
 * be checked as 60 divided by beats per minute: 0.5 s at 120. The tests cover opening and closing,
 * accents per metre, tempo set by arrows, slider and tapping, metre stepping, sound and volume,
 * moving the icon and what a restart remembers.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Torvotor.Tests
{
    public class MetronomeTests
    {
        const string Icon = "Main Camera/Metronome/metronomOFF";
        const string Open = "tap " + Icon;
        const string Close = "tap Main Camera/Metronome/closeSide/close";
        const string Gui = "Main Camera/Metronome/metronomeGUI/MetronomGUI/";
        const string Meter = "tap " + Gui + "MeterPlay_Side/Meter/";
        const string Play = "tap " + Gui + "MeterPlay_Side/play";
        const string Tap = "tap " + Gui + "TapVolume_Side/tap_button";

        /// <summary>
        /// The metronome's clicks after a command: "clip@time" for each, in order.
        /// </summary>
        static string[] Clicks(string output, string command)
        {
            // IndexOf finds the command's first use, so every click from there to the end counts;
            // a command that never ran gives -1 and Substring throws.
            string after = output.Substring(output.IndexOf("> " + command));
            return Regex.Matches(after, @"^(\S+) sound: (\S+) on MetronomAudioSource\d", RegexOptions.Multiline)
                .Select(match => match.Groups[2].Value + "@" + match.Groups[1].Value).ToArray();
        }

        static string Texts(string output, int look, string path)
        {
            // Looks is 0-based, so look 1 here is the first look in the script.
            return string.Join(" ", PlayerRun.Texts(PlayerRun.Looks(output)[look - 1], path));
        }

        [Fact]
        public void TheIconOpensTheMetronomeAndCloseOrEscapeClosesItReadyToOpenAgain()
        {
            string output = new PlayerRun().Play(
                "look", Open, "wait 1.5", "look", Close, "wait 2", "look", Open, "wait 1.5", "look", "key escape", "wait 2", "look",
                Open, "wait 1.5", Play, Close, Play, "wait 2", "look");

            // Before the icon is tapped the panel shows no text; once opened it shows the default
            // 4/4 at 120, Moderato.
            Assert.Equal("", Texts(output, 1, "MetronomGUI"));
            Assert.Equal("4 4 120 Moderato", Texts(output, 2, "MetronomGUI"));
            Assert.Equal("", Texts(output, 3, "MetronomGUI"));
            Assert.Equal("4 4 120 Moderato", Texts(output, 4, "MetronomGUI"));
            Assert.Equal("", Texts(output, 5, "MetronomGUI"));
            // stopping it while it closes does not stop the closing
            Assert.Equal("", Texts(output, 6, "MetronomGUI"));
        }

        [Fact]
        public void PlayClicksEveryBeatWithTheBarsAccentsAndStopSilencesItAndATempoChangeReloadsIt()
        {
            string output = new PlayerRun().Play(
                Open, "wait 1.5", Play, "wait 2.2", Play, "wait 1", Play, "wait 0.7", "drag 5 -0.2 6 -0.2", "wait 1.2", Play, "wait 1",
                Play, "tap 4 -0.2", Play, Play, "tap 4.5 -0.2", "wait 1.4", Play);

            string[] clicks = Clicks(output, Play);
            // At 120 the first 2.2 s give five clicks 0.5 s apart; in 4/4 the bar starts with
            // AkcentMClass and beat 3 carries AkcentSClass.
            Assert.Equal(new[] { "AkcentMClass", "ClassMet", "AkcentSClass", "ClassMet", "AkcentMClass" }, clicks.Take(5).Select(click => click.Split('@')[0]));
            Assert.All(Gaps(clicks.Take(5)), gap => Assert.InRange(gap, 0.48f, 0.52f));
            Assert.Contains("stop: MetronomAudioSource8", output.Substring(0, output.IndexOf("> wait 1\n")));
            string stopped = output.Substring(output.IndexOf("> wait 1\n"));
            // From the first "wait 1" up to the next command no sound line appears, so a stop
            // silences the metronome at once.
            Assert.DoesNotContain("sound:", stopped.Substring(0, stopped.IndexOf("\n> ")));
            Assert.Contains("stop: MetronomAudioSource1", output.Substring(output.IndexOf("> drag")));
            // The drag to x 6 raises the tempo while playing. Clicks from "wait 1.2" up to the
            // last stop come 0.25 s apart, which is 240 beats a minute.
            Assert.All(Gaps(Clicks(output.Substring(0, output.LastIndexOf("> wait 1\n")), "wait 1.2")), gap => Assert.InRange(gap, 0.23f, 0.27f));
            stopped = output.Substring(output.LastIndexOf("> wait 1\n"));
            Assert.DoesNotContain("sound:", stopped.Substring(0, stopped.IndexOf("\n> ")));
            // a tempo change soon after a stop still lets later changes reload it
            Assert.All(Gaps(Clicks(output, "tap 4.5 -0.2")), gap => Assert.InRange(gap, 0.34f, 0.38f));
        }

        static float[] Gaps(IEnumerable<string> clicks)
        {
            float[] times = clicks.Select(click => float.Parse(click.Split('@')[1], CultureInfo.InvariantCulture)).ToArray();
            // Zip pairs each time with the one before it: times 0, 0.5 and 1.0 give gaps 0.5 and
            // 0.5. Fewer than two clicks give no gaps, and Assert.All then passes.
            return times.Skip(1).Zip(times, (later, earlier) => later - earlier).ToArray();
        }

        [Fact]
        public void AccentsFollowTheMetre()
        {
            // Lowering the top number gives 3/4, and 3.1 s of play give seven clicks. It is then
            // lowered to 2/4 while playing and changed twice in a row by frame taps.
            string threeFour = new PlayerRun().Play(Open, "wait 1.5", Meter + "arrow_down_metrumUp", Play, "wait 3.1",
                Meter + "arrow_down_metrumUp", "wait 2.3", Meter + "frame_metrumUp", Meter + "frame_metrumUp", "wait 2.2", Play);
            // Two raises give 5/4, labelled (3+2); 2.6 s give six clicks, with the bar accented on
            // beats 1 and 4.
            string fiveFour = new PlayerRun().Play(
                Open, "wait 1.5", Meter + "arrow_up_metrumUp", Meter + "arrow_up_metrumUp", "look", Play, "wait 2.6", Play);

            Assert.Equal("AkcentMClass ClassMet ClassMet AkcentMClass ClassMet ClassMet AkcentMClass",
                string.Join(" ", Clicks(threeFour, Play).Take(7).Select(click => click.Split('@')[0])));
            // lowered to 2/4 while playing, it plays 2/4 at once; two quick changes restart it once
            Assert.DoesNotContain("ClassMet ClassMet", string.Join(" ", Clicks(threeFour.Substring(0, threeFour.IndexOf("> " + Meter + "frame_metrumUp")), "wait 2.3").Select(click => click.Split('@')[0])));
            Assert.All(Gaps(Clicks(threeFour, "wait 2.2")), gap => Assert.InRange(gap, 0.48f, 0.52f));
            Assert.Contains("(3+2)", PlayerRun.Texts(fiveFour, "metrum5_txt"));
            Assert.Equal("AkcentMClass ClassMet ClassMet AkcentSClass ClassMet AkcentMClass",
                string.Join(" ", Clicks(fiveFour, Play).Select(click => click.Split('@')[0])));
        }

        [Fact]
        public void TempoStepsByArrowsRepeatsWhenHeldFollowsTheSliderAndTheTappedRhythm()
        {
            // Four taps 0.3 s apart, then, after a 3 s pause, three taps 0.2 s apart; the look
            // after each set shows the tempo it set.
            string[] tapAt = { Tap, "wait 0.3", Tap, "wait 0.3", Tap, "wait 0.3", Tap, "look" };
            string output = new PlayerRun().Play(new[]
                {
                    Open, "wait 1.5", "tap " + Gui + "TapVolume_Side/arrow_up", "look",
                    "press " + Gui + "TapVolume_Side/arrow_down", "wait 1.5", "release", "look",
                    "drag 2.5 -0.2 5.5 -0.2", "look"
                }
                .Concat(tapAt).Concat(new[] { "wait 3", Tap, "wait 0.2", Tap, "wait 0.2", Tap, "look" }).ToArray());

            // One arrow tap steps 120 to 121 and the name turns to Allegro. Holding the down arrow
            // for 1.5 s repeats the step into the Andante range. Dragging the slider to x 5.5
            // gives 240.
            Assert.Equal("121 Allegro", Texts(output, 1, "TapVolume_Side"));
            Assert.Matches("^(8[5-9]|9[0-5]) Andante$", Texts(output, 2, "TapVolume_Side"));
            Assert.Equal("240 Prestissimo", Texts(output, 3, "TapVolume_Side"));
            Assert.Matches("^1(19|20) ", Texts(output, 4, "TapVolume_Side"));
            Assert.Matches("^1(49|50) ", Texts(output, 5, "TapVolume_Side"));
        }

        [Fact]
        public void MetreStepsThroughItsValuesAndSixOnlyOverEight()
        {
            // Two down arrows from 4/4 give 2/4, and three frame taps step it up to 5 (2+3). Two
            // up arrows reach 5 (3+2). Raising the lower number twice and the upper once gives
            // 6/8. Lowering the lower number brings back 5/4 (3+2), and a frame tap from there
            // wraps to 2/4.
            string output = new PlayerRun().Play(
                Open, "wait 1.5", Meter + "arrow_down_metrumUp", Meter + "arrow_down_metrumUp", "look",
                Meter + "frame_metrumUp", Meter + "frame_metrumUp", Meter + "frame_metrumUp", "look",
                Meter + "arrow_up_metrumUp", Meter + "arrow_up_metrumUp", "look",
                Meter + "arrow_up_metrumDown", Meter + "arrow_up_metrumDown", Meter + "arrow_up_metrumUp", "look",
                Meter + "frame_metrumDown", "look", Meter + "frame_metrumUp", "look");

            Assert.Equal("2 4", Texts(output, 1, "Meter/"));
            Assert.Equal("5 4 (2+3)", Texts(output, 2, "Meter/"));
            Assert.Equal("5 4 (3+2)", Texts(output, 3, "Meter/"));
            Assert.Equal("6 8", Texts(output, 4, "Meter/"));
            Assert.Equal("5 4 (3+2)", Texts(output, 5, "Meter/"));
            Assert.Equal("2 4", Texts(output, 6, "Meter/"));
        }
    
        [Fact]
        public void TheSoundButtonsChooseTheClicksAndTheVolumeControlsSetTheirVolume()
        {
            string output = new PlayerRun().Play(
                Open, "wait 1.5", "tap " + Gui + "MeterPlay_Side/ChangeMusic/changeMusic1", "tap " + Gui + "TapVolume_Side/minus",
                Play, "wait 0.7", "tap " + Gui + "MeterPlay_Side/ChangeMusic/changeMusic2", "tap " + Gui + "TapVolume_Side/plus",
                "wait 1", "tap " + Gui + "MeterPlay_Side/ChangeMusic/changeMusic2", "wait 1", "drag 5.5 -4.2 2.5 -4.2", "wait 1");

            // changeMusic1 picks the Bell clips, and one minus step plays them at 0.95.
            Assert.Contains("sound: AkcentMBell on MetronomAudioSource1 volume 0.95", output);
            // After changeMusic2 the Wood clips play at 1.00 following plus, and at 0.00 once the
            // volume slider is dragged to x 2.5.
            Assert.Matches(@"sound: \S*Wood on MetronomAudioSource\d volume 1.00", output);
            Assert.Matches(@"sound: \S*Wood on MetronomAudioSource\d volume 0.00", output);
            // a tap on the sound already chosen changes nothing
            string chosenAgain = output.Substring(output.LastIndexOf("changeMusic2"));
            Assert.DoesNotContain("stop:", chosenAgain.Substring(0, chosenAgain.IndexOf("> drag")));
            // Switching sounds while playing keeps the beats 0.5 s apart.
            Assert.All(Gaps(Clicks(output.Substring(0, output.IndexOf("> drag")), "tap " + Gui + "TapVolume_Side/plus")), gap => Assert.InRange(gap, 0.48f, 0.52f));
        }

        [Fact]
        public void ALongPressMovesTheIconWhichSnapsToTheNearestEdge()
        {
            string output = new PlayerRun().Play(
                "press " + Icon, "wait 1.2", "move -3 -1", "move -3 1", "release", "wait 2", Open, "wait 1.5", "look");

            // Held 1.2 s, the icon follows the finger. After the release and a 2 s wait, the tap
            // on it reports x -3 from the release and y 2.76, and it still opens the panel.
            Assert.Contains("> " + Open + "\n  at -3.00 2.76\n", output);
            Assert.Equal("4 4 120 Moderato", Texts(output, 1, "MetronomGUI"));
        }

        [Fact]
        public void ItsSettingsAndPlaceAreRememberedAndTheSettingsTickHidesIt()
        {
            PlayerRun run = new PlayerRun();
            // Changes tempo, sound, volume and metre, then moves the icon toward (5, -5), all to
            // be checked after a restart.
            run.Play(
                Open, "wait 1.5", "tap " + Gui + "TapVolume_Side/arrow_up", "tap " + Gui + "MeterPlay_Side/ChangeMusic/changeMusic2",
                "tap " + Gui + "TapVolume_Side/minus", Meter + "arrow_up_metrumUp", Close, "wait 2",
                "press " + Icon, "wait 1.2", "move 5 -4", "move 5 -5", "release", "wait 2");
            string restarted = run.Play(
                "look", Open, "wait 1.5", "look", Play, "wait 0.2", Play, Close, "wait 2",
                "tap Main Camera/GUI/DownMenu/Settings", "wait 1", "tap SettingsPanel(Clone)/Metronome", Open,
                "tap SettingsPanel(Clone)/Metronome", Open);

            // The icon keeps the spot it snapped to, and the panel keeps the 5/4 (2+3) metre and
            // the 121 tempo.
            Assert.Contains("> " + Open + "\n  at 5.00 -7.16\n", restarted);
            Assert.Equal("5 4 (2+3) 121 Allegro", Texts(restarted, 2, "MetronomGUI"));
            Assert.Contains("sound: AkcentMWood on MetronomAudioSource1 volume 0.95", restarted);
            string hidden = restarted.Substring(restarted.IndexOf("SettingsPanel(Clone)/Metronome"));
            // With the Metronome tick off the icon cannot be touched; ticked again, it is back
            // where it was.
            Assert.Contains("error: nothing to touch at " + Icon, hidden);
            Assert.Contains("> " + Open + "\n  at 5.00 -7.16\n", hidden);
        }
    }
}
