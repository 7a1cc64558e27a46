/*
 * Tests solo mode, mostly through the player process. It covers switching modes, which note a
 * touch on the neck sounds, bends and slides, the camera's limits along the neck and note naming.
 * SoloModeStateTests instead runs in the shared engine collection to check the loaded sound
 * package and the camera's start and stop events. It returns to chord mode at the end.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Torvotor.Guitar;
using Xunit;

namespace Torvotor.Tests
{
    public class SoloModeTests
    {
        const string PlayMode = "tap Main Camera/GUI/PlayModeButton";

        /// <summary>
        /// Where the play mode button's title is, which moves with the solo camera.
        /// </summary>
        static string ButtonAt(string look)
        {
            // Returns the title's coordinates as printed, for example "-10.49 5.81", or an empty
            // string when the look has none.
            return Regex.Match(look, @"PlayModeButton/Text at (\S+ \S+):").Groups[1].Value;
        }

        [Fact]
        public void ThePlayModeButtonSwitchesModesStopsTheMetronomeAndTheLastModeComesBack()
        {
            PlayerRun run = new PlayerRun();
            // Starts the metronome playing first, so that switching mode has something to stop.
            string output = run.Play(
                "look", "tap Main Camera/Metronome/metronomOFF", "wait 1.5",
                "tap Main Camera/Metronome/metronomeGUI/MetronomGUI/MeterPlay_Side/play", "tap Main Camera/Metronome/closeSide/close",
                "wait 2", PlayMode, "wait 1", "look");
            string restarted = run.Play("look");

            // In chord mode the button sits at 9.20 2.80 and offers solo mode.
            Assert.Contains("PlayModeButton/Text at 9.20 2.80: Solo mode", output);
            Assert.Contains("stop: MetronomAudioSource", output.Substring(output.IndexOf("> " + PlayMode)));
            Assert.Contains("scene: SoloModeScene", output);
            Assert.Equal(new[] { "Chord mode" }, PlayerRun.Texts(output.Substring(output.LastIndexOf("> look")), "PlayModeButton"));
            // A restart comes back in solo mode, the last mode opened.
            Assert.Contains("scene: SoloModeScene", restarted);
        }

        [Fact]
        public void ATouchOnTheNeckSoundsThatStringAtThatFretAndOffTheNeckNothing()
        {
            // Thirteen right moves carry the camera to the far end of the neck.
            string[] toTheFarEnd = Enumerable.Repeat("tap Main Camera/GUI/MoveCameraRightButton", 13).ToArray();
            string output = new PlayerRun().Play(new[] { PlayMode, "wait 1", "tap -20 2", "tap -20 -2", "tap -28.5 0", "tap -20 4", "tap 29 0", "look" }
                .Concat(toTheFarEnd).Concat(new[] { "wait 2", "tap 24 2.6", "drag 24 -2.6 24 -3.3", "wait 1" }).ToArray());

            // x -20 acts as a third-fret column: G4 is string 0's open E4 plus three semitones,
            // and G2 is the open E2 plus three.
            Assert.Equal("G4", PlayerRun.Notes(output, "tap -20 2"));
            Assert.Equal("G2", PlayerRun.Notes(output, "tap -20 -2"));
            Assert.Equal("D3", PlayerRun.Notes(output, "tap -28.5 0"));
            // Above the top string, and past the neck's end at x 29, nothing sounds.
            Assert.Equal("", PlayerRun.Notes(output, "tap -20 4"));
            Assert.Equal("", PlayerRun.Notes(output, "tap 29 0"));
            Assert.Contains("G2", PlayerRun.Texts(output, "FretNameInfo"));
            // D6 is E4 plus 22 semitones.
            Assert.Equal("D6", PlayerRun.Notes(output, "tap 24 2.6"));
            // A short drag on a string at the far end bends it: the note sounds at pitch 1.00,
            // then pitch lines for the same string read 1.01 to 1.09.
            Assert.Matches(@"sound: D4 on (String\d+) volume 1.00 pitch 1.00\n(.*pitch: \1 1.0[1-9]\n)+", output.Substring(output.IndexOf("> drag 24")));
            Assert.DoesNotContain("error", output);
        }

        [Fact]
        public void DraggingAcrossSoundsEachStringAndAlongOneBendsOrSlides()
        {
            string output = new PlayerRun().Play(
                PlayMode, "wait 1", "drag -20 2 -20 3.2", "drag -26 2.1 -14 2.1", "drag -20 -4 -20 4");

            string bend = output.Substring(output.IndexOf("> drag -20 2 "));
            // The bend starts at 1.00, rises on the same string and comes back to 1.00 when the
            // drag ends.
            Assert.Matches(@"sound: G4 on (String\d+) volume 1.00 pitch 1.00\n(.*pitch: \1 1.0[1-9]\n)+.*pitch: \1 1.00\n", bend);
            Assert.Contains("sound: Slide", output.Substring(output.IndexOf("> drag -26")));
            // Sliding along one string climbs a semitone per fret, starting F4 F#4 and reaching
            // G#4.
            Assert.Matches(@"F4 F#4 .*G#4", PlayerRun.Notes(output, "drag -26"));
            // Crossing all six strings at x -20 sounds each open string plus three semitones, from
            // low to high.
            Assert.Equal("G2 C3 F3 A#3 D4 G4", PlayerRun.Notes(output, "drag -20 -4"));
        }

        [Fact]
        public void TheCameraMovesAlongTheNeckButNotPastTheNutAndTheGuiStateIsRemembered()
        {
            PlayerRun run = new PlayerRun();
            string output = run.Play(
                PlayMode, "wait 1", "look", "tap Main Camera/GUI/MoveCameraRightButton", "wait 1", "look",
                "tap Main Camera/GUI/MoveCameraLeftButton", "tap Main Camera/GUI/MoveCameraLeftButton", "wait 1", "look",
                "tap Main Camera/GUI/GuiState/ChangeSoloModeGUIStateButton", "wait 1", "look");
            string restarted = run.Play("look");
            string[] looks = PlayerRun.Looks(output);

            Assert.Equal("-10.49 5.81", ButtonAt(looks[0]));
            // One right move shifts the title by 4.18; two left moves only bring it back to the
            // start, because the camera stops at the nut.
            Assert.Equal("-6.31 5.81", ButtonAt(looks[1]));
            Assert.Equal("-10.49 5.81", ButtonAt(looks[2]));
            // The GUI state button lowers the title from 5.81 to 5.55, and the restart keeps that
            // position.
            Assert.Equal("-10.49 5.55", ButtonAt(looks[3]));
            Assert.Equal("-10.49 5.55", ButtonAt(restarted));
        }

        [Fact]
        public void NoteNamesCountSemitonesUpFromTheOpenString()
        {
            Assert.Equal("E4", Name(0, 0));
            Assert.Equal("C5", Name(0, 8));
            Assert.Equal("F#2", Name(5, 2));
            // Fret -1 is expected to give the open note, as fret 0 does.
            Assert.Equal("E2", Name(5, -1));
            // 24 frets make two octaves.
            Assert.Equal("E6", Name(0, 24));
            // Slide sounds are named Slide1 to Slide5; 0 maps to the first and 100 to the last.
            Assert.Equal("Slide1", GuitarSounds.GetSlideSoundName(0f));
            Assert.Equal("Slide5", GuitarSounds.GetSlideSoundName(100f));
        }

        static string Name(int stringIndex, int fretIndex)
        {
            FretTouchResult fret = new FretTouchResult();
            fret.StringIndex = stringIndex;
            fret.FretIndex = fretIndex;
            return GuitarSounds.GetFretSoundName(fret);
        }
    }
}

namespace Torvotor.Tests
{
    using System.Collections.Generic;
    using Torvotor.Guitar;
    using UnityEngine;

    /// <summary>
    /// What the solo mode does that no line shows: its sound package and the camera's moving events.
    /// </summary>
    [Collection("Engine")]
    public class SoloModeStateTests
    {
        readonly GameFixture game;

        public SoloModeStateTests(GameFixture game)
        {
            this.game = game;
            Engine.PlayerPrefsPath = game.Prefs;
        }

        [Fact]
        public void SoloModeLoadsTheSettingsSoundPackageAndTheCameraTellsTheStringsItMoves()
        {
            List<string> events = new List<string>();
            SoloModeCamera.CameraMoving started = () => events.Add("start");
            SoloModeCamera.CameraMoving stopped = () => events.Add("stop");
            GameManager.Instance.LoadScene(GameManager.Scenes.SoloModeScene, true);
            Engine.Run(1f);
            GuitarAudioManager.GuitarSoundsPackage package = GameManager.Instance.GuitarAudioManager.ActiveSoundsPackage;
            // The events are static, so handlers are attached only around the move and detached
            // after it.
            SoloModeCamera.OnCameraStartMoving += started;
            SoloModeCamera.OnCameraStopMoving += stopped;
            game.Press("Main Camera/GUI/MoveCameraRightButton");
            game.Release();
            Engine.Run(1f);
            SoloModeCamera.OnCameraStartMoving -= started;
            SoloModeCamera.OnCameraStopMoving -= stopped;
            GameManager.Instance.LoadScene(GameManager.Scenes.ChordModeScene, true);
            Engine.Run(1f);

            // FUZZ matches the default GuitarSounds setting; back in chord mode the package is
            // LIGHT.
            Assert.Equal(GuitarAudioManager.GuitarSoundsPackage.FUZZ, package);
            Assert.Equal(new[] { "start", "stop" }, events);
            Assert.Equal(GuitarAudioManager.GuitarSoundsPackage.LIGHT, GameManager.Instance.GuitarAudioManager.ActiveSoundsPackage);
        }
    }
}
