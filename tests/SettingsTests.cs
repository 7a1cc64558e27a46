/*
 * Checks the settings panel in two ways. SettingsTests plays the player process and reads its
 * printed lines. SettingsStateTests runs in the shared Engine collection, points the engine's
 * PlayerPrefs at the fixture's file and reads mixer levels, models and components directly. State
 * left by one test there can be seen by the next. That is why the effects test first cycles to a
 * known level, and the rotation test asserts against the value it read before tapping.
 */
using System.Linq;
using Torvotor.Audio;
using Torvotor.Guitar;
using UnityEngine;
using Xunit;

namespace Torvotor.Tests
{
    public class SettingsTests
    {
        const string Settings = "tap Main Camera/GUI/DownMenu/Settings";
        const string Panel = "SettingsPanel(Clone)/";
        /// <summary>
        /// A vertical drag at x -2 from y 1.5 down to -6, crossing the strings in chord mode.
        /// </summary>
        const string Strum = "drag -2 1.5 -2 -6";

        [Fact]
        public void ThePanelSlidesInAndOutByItsButtonEscapeTheMenuButtonOrTheLibraryAndKeepsTheTempo()
        {
            // Opens the panel and then closes it five ways in turn: its button, escape, the menu
            // button and the library. Each close waits 1.5 s for the slide-out before looking. The
            // last stretch drags the tempo slider's row at y 2.42 leftward to x 3.15, closes the
            // panel and reads the tempo in the metronome.
            string output = new PlayerRun().Play(
                Settings, "wait 1", "look", Settings, "wait 1.5", "look",
                Settings, "wait 1", "key escape", "wait 1.5", "look",
                Settings, "wait 1", "tap Main Camera/GUI/DownMenu/DownMenuButton", "wait 1.5", "look",
                Settings, "wait 1", "tap Main Camera/GUI/DownMenu/ChordsLibrary", "wait 1.5", "look",
                "key escape", Settings, "wait 1", "drag 5 2.42 3.15 2.42", Settings, "wait 1.5",
                "tap Main Camera/Metronome/metronomOFF", "wait 1.5", "look");
            string[] looks = PlayerRun.Looks(output);

            Assert.Contains(Panel + "SpecialEffects/Text at 5.28 -5.54: Special effects: All Enabled", looks[0]);
            // Every look after the first must show no panel object at all.
            Assert.All(looks.Skip(1), look => Assert.DoesNotContain(Panel, look));
            Assert.Contains("KeysLibraryList", looks[4]);
            // The leftward drag is expected to leave tempo 20, still shown once the panel has
            // closed.
            Assert.Equal(new[] { "20" }, PlayerRun.Texts(looks[5], "tempoValue_txt"));
        }

        [Fact]
        public void EachTickFlipsItsSettingAndTheModesFollowAtOnce()
        {
            PlayerRun run = new PlayerRun();
            // Flips four ticks in chord mode, then two more in solo mode, all on one prefs file so
            // the restart sees them.
            string chordMode = run.Play(
                Settings, "wait 1", "tap " + Panel + "Vibrations", "tap " + Panel + "FretSoundNames",
                "tap " + Panel + "ChordModeChordsSlideSounds", "tap " + Panel + "Metronome", Strum,
                "tap ChordsPanel/ChordButton2", "look", "tap Main Camera/Metronome/metronomOFF",
                "tap " + Panel + "Metronome", "tap Main Camera/Metronome/metronomOFF", Settings, "wait 1.5",
                "tap Main Camera/GUI/PlayModeButton", "wait 1", Settings, "wait 1",
                "tap " + Panel + "StringPull", "tap " + Panel + "StringSlideSounds", Settings, "wait 1.5",
                "drag -20 2 -20 3.2", "drag -26 2.1 -14 2.1");
            string restarted = run.Play("tap -20 2");

            // Vibrations default to off, so one tap turns them on and the strum vibrates.
            Assert.Contains("vibrate", chordMode.Substring(chordMode.IndexOf("> " + Strum)));
            Assert.DoesNotContain("FretNameInfo", PlayerRun.Looks(chordMode)[0]);
            // With chord slide sounds off, choosing a chord plays no slide.
            Assert.DoesNotContain("sound: Slide", chordMode.Substring(chordMode.IndexOf("> tap ChordsPanel")));
            // With the metronome tick off, the metronome button is gone; ticking it back on makes
            // the same tap land, echoed with an at line.
            Assert.Contains("error: nothing to touch at Main Camera/Metronome/metronomOFF", chordMode);
            Assert.Contains("> tap Main Camera/Metronome/metronomOFF\n  at", chordMode);
            // With string pull and string slide sounds off, the bend drag gives no pitch lines and
            // the drag along a string gives no slide.
            Assert.DoesNotContain("pitch:", chordMode.Substring(chordMode.IndexOf("> drag -20")));
            Assert.DoesNotContain("sound: Slide", chordMode.Substring(chordMode.IndexOf("> drag -20")));
            // The restart reopens solo mode, the last mode, so this tap hits a string and still
            // vibrates.
            Assert.Contains("vibrate", restarted);
        }

        [Fact]
        public void SpecialEffectsStepThroughTheirLevelsAndOnOrOffIsRemembered()
        {
            PlayerRun run = new PlayerRun();
            // Five looks around four taps cover one full cycle; a fifth tap before closing leaves
            // the level at Off.
            string output = run.Play(
                Settings, "wait 1", "look", "tap " + Panel + "SpecialEffects", "look", "tap " + Panel + "SpecialEffects", "look",
                "tap " + Panel + "SpecialEffects", "look", "tap " + Panel + "SpecialEffects", "look",
                "tap " + Panel + "SpecialEffects", Settings, "wait 1.5");
            string restarted = run.Play(Settings, "wait 1", "look");

            Assert.Equal(new[] { "All Enabled", "Off", "Guitar On", "Gui On", "All Enabled" },
                PlayerRun.Looks(output).Select(look => PlayerRun.Texts(look, "SpecialEffects").Single().Replace("Special effects: ", "")));
            // The restarted player shows the level as it was left: Off.
            Assert.Equal(new[] { "Special effects: Off" }, PlayerRun.Texts(restarted, "SpecialEffects"));
        }
    }

    /// <summary>
    /// What the settings change that no line shows: mixer levels, the strumming tempo, effects, the orientation lock.
    /// </summary>
    [Collection("Engine")]
    public class SettingsStateTests
    {
        readonly GameFixture game;

        public SettingsStateTests(GameFixture game)
        {
            this.game = game;
            // Settings read and written by these tests go to the fixture's prefs file.
            Engine.PlayerPrefsPath = game.Prefs;
        }

        static float Mixer(AudioManager.AudioMixerParameters parameter)
        {
            float value;
            AudioManager.Instance.AudioMixerGetParameterValue(parameter, out value);
            return value;
        }

        /// <summary>
        /// A one-frame drag: press, move touch 0 to the screen point of the world target, step the
        /// engine once so the move is handled, then release.
        /// </summary>
        void Drag(Vector2 from, Vector2 to)
        {
            game.Press(from);
            TouchScript.TouchInput.Move(0, Camera.main.WorldToScreenPoint(to));
            Engine.Step();
            game.Release();
        }

        [Fact]
        public void TheSlidersSetTheMixersVolumesAndTheStrummingTempo()
        {
            game.Press("Main Camera/GUI/DownMenu/Settings");
            game.Release();
            Engine.Run(1f);

            // The three drags each start at x 5.28 and are expected to give, in order, master
            // volume -80, guitar volume about -60 and tempo 240.
            Drag(new Vector2(5.28f, 1.28f), new Vector2(2.5f, 1.28f));
            Drag(new Vector2(5.28f, 0.15f), new Vector2(4.215f, 0.15f));
            Drag(new Vector2(5.28f, 2.42f), new Vector2(8f, 2.42f));
            game.Press("Main Camera/GUI/DownMenu/Settings");
            game.Release();
            Engine.Run(1.5f);

            Assert.Equal(-80f, Mixer(AudioManager.AudioMixerParameters.MasterVolume));
            // Precision 1 compares the values rounded to one decimal place.
            Assert.Equal(-60f, Mixer(AudioManager.AudioMixerParameters.GuitarVolume), 1);
            Assert.Equal(240, GameManager.Instance.StrummingModel.tempo);
            // The tempo goes both to the strumming model and to the stored settings.
            Assert.Equal(240, GameManager.Instance.Settings.GetIntValue(Settings.SettingsValuesNames.Tempo));
        }

        [Fact]
        public void EffectsShowOnlyOnTheirLevels()
        {
            GameObject guitarEffects = Object.FindObjectOfType<GuitarModel>().transform.Find("GuitarSparkles").gameObject;
            GameObject guiEffects = Object.FindObjectOfType<ChordModeGUIManager>().transform.Find("GuiSparkles").gameObject;
            ParticleSystem sparks = Object.FindObjectOfType<ChordModeTouchScript>().GetComponentInChildren<StringEffect>().GetComponentInChildren<ParticleSystem>();
            // The level may be anything after earlier tests, so cycle to AllOn first; ChangeLevel
            // steps one level per call.
            while (FxSettingsManager.FxLevel != FxSettingsManager.FxLevels.AllOn)
            {
                FxSettingsManager.ChangeLevel();
            }
            // Moves to the given level and stops the sparks, so that isPlaying reflects only this
            // tap. It then taps a string at (0, 1) and reports the guitar effects, the GUI effects
            // and the string sparks.
            bool[] Shown(FxSettingsManager.FxLevels level)
            {
                while (FxSettingsManager.FxLevel != level)
                {
                    FxSettingsManager.ChangeLevel();
                }
                sparks.Stop();
                game.Press(new Vector2(0, 1f));
                game.Release();
                return new[] { guitarEffects.activeSelf, guiEffects.activeSelf, sparks.isPlaying };
            }

            Assert.Equal(new[] { true, true, true }, Shown(FxSettingsManager.FxLevels.AllOn));
            Assert.Equal(new[] { false, false, false }, Shown(FxSettingsManager.FxLevels.Off));
            Assert.Equal(new[] { true, false, true }, Shown(FxSettingsManager.FxLevels.GuitarOn));
            Assert.Equal(new[] { false, true, false }, Shown(FxSettingsManager.FxLevels.GuiOn));
            // Leaves the level at AllOn for the tests that follow.
            Shown(FxSettingsManager.FxLevels.AllOn);
        }

        [Fact]
        public void AutoRotationFlipsTheSettingTheOrientationLockAndTheButtonsSprite()
        {
            AutorotationButtonController button = Object.FindObjectOfType<AutorotationButtonController>();
            bool before = GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.AutoRotation);

            game.Press("Main Camera/GUI/DownMenu/AutoRotation");
            game.Release();

            Assert.Equal(!before, GameManager.Instance.Settings.GetBoolValue(Settings.SettingsValuesNames.AutoRotation));
            // Turning rotation off locks LandscapeLeft; turning it on allows auto-rotation.
            Assert.Equal(before ? ScreenOrientation.LandscapeLeft : ScreenOrientation.AutoRotation, Screen.orientation);
            Assert.Same(before ? button.OffSprite : button.OnSprite, button.GetComponent<SpriteRenderer>().sprite);
        }
    
        [Fact]
        public void SettingsStartFromTheDefaultsRoundTripTheirValuesAndResetOnADamagedOne()
        {
            Settings settings = new Settings();

            Assert.Equal(120, settings.GetIntValue(Settings.SettingsValuesNames.Tempo));
            Assert.False(settings.GetBoolValue(Settings.SettingsValuesNames.Vibrations));
            Assert.True(settings.GetBoolValue(Settings.SettingsValuesNames.Metronome));
            Assert.Equal("Fuzz", settings.GetStringValue(Settings.SettingsValuesNames.GuitarSounds));
            settings.SetValue(Settings.SettingsValuesNames.Vibrations, true);
            settings.SetValue(Settings.SettingsValuesNames.Tempo, 90);
            settings.SetValue(Settings.SettingsValuesNames.GuitarVolume, -12.5f);
            Assert.True(settings.GetBoolValue(Settings.SettingsValuesNames.Vibrations));
            Assert.Equal(90, settings.GetIntValue(Settings.SettingsValuesNames.Tempo));
            Assert.Equal(-12.5f, settings.GetFloatValue(Settings.SettingsValuesNames.GuitarVolume));

            // Damages the stored text for Tempo so that it cannot be read as a number.
            settings.values[(int)Settings.SettingsValuesNames.Tempo] = "fast";
            // The failed read returns 0 and resets the values: the next read gives the default
            // 120, and Vibrations, set true above, reads false again.
            Assert.Equal(0, settings.GetIntValue(Settings.SettingsValuesNames.Tempo));
            Assert.Equal(120, settings.GetIntValue(Settings.SettingsValuesNames.Tempo));
            Assert.False(settings.GetBoolValue(Settings.SettingsValuesNames.Vibrations));

            // settings saved before the last ones were added
            settings.values = settings.values.Take((int)Settings.SettingsValuesNames.AutoRotation).ToArray();
            // Reading past the end of a shorter array gives false rather than failing.
            Assert.False(settings.GetBoolValue(Settings.SettingsValuesNames.AutoRotation));
        }
    }
}
