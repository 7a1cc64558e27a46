/*
 * Tests strumming patterns in the shared engine collection and, for timing, through the player
 * process, whose sound lines start with a time. Times pulls those times out, Strums groups string
 * sounds into strums, and AssertPattern1Timing checks the first pattern's rhythm against a beat
 * length. Other tests listen on Engine.Logged or read mixer levels directly. The replacement test
 * restores the active chord it changed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Torvotor.Audio;
using Torvotor.Guitar;
using UnityEngine;
using Xunit;

namespace Torvotor.Tests
{
    [Collection("Engine")]
    public class StrummingTests
    {
        const string Hold = "press Main Camera/GUI/StrummingMenu/Strumming";

        readonly GameFixture game;

        public StrummingTests(GameFixture game)
        {
            this.game = game;
            Engine.PlayerPrefsPath = game.Prefs;
        }

        /// <summary>
        /// The times of the sounds whose clip name starts with clip (on a source whose name starts with source), from a command on.
        /// </summary>
        static List<float> Times(string output, string command, string clip, string source = "")
        {
            // The search starts at the first echo of the command. The multiline anchor makes the
            // first token of each line the time, parsed with the invariant culture.
            string after = output.Substring(output.IndexOf("> " + command));
            return Regex.Matches(after, @"^(\S+) sound: " + Regex.Escape(clip) + @"\S* on " + source, RegexOptions.Multiline)
                .Select(match => float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture)).ToList();
        }

        /// <summary>
        /// When each strum begins (its first string sound, over 0.1 s after the one before), from a command on.
        /// </summary>
        static List<float> Strums(string output, string command)
        {
            List<float> strums = new List<float>();
            // Starting at float.MinValue makes the first sound always begin a strum; sounds at
            // 1.00, 1.02, 1.04 and 1.50 give strums at 1.00 and 1.50.
            float last = float.MinValue;
            foreach (float time in Times(output, command, "", "String"))
            {
                if (time - last > 0.1f)
                {
                    strums.Add(time);
                }
                last = time;
            }
            return strums;
        }

        /// <summary>
        /// Pattern 1: strums a beat, then half a beat apart, over two measures of 4/4, then again from its start.
        /// </summary>
        static void AssertPattern1Timing(List<float> strums, float beat)
        {
            // One frame of slack at 60 frames per second, plus a millisecond.
            const float frame = 1 / 60f + 0.001f;
            // The repeat is the first strum at least eight beats, two 4/4 measures, after the
            // first, less a frame; at a 0.5 s beat that is 4 s.
            int repeat = strums.FindIndex(time => time > strums[0] + 8 * beat - frame);
            Assert.InRange(strums[repeat] - strums[0], 8 * beat - frame, 8 * beat + frame);
            foreach (int start in new[] { 0, repeat })
            {
                // Both the first cycle and the repeat must open with a one-beat gap and then a
                // half-beat gap.
                Assert.InRange(strums[start + 1] - strums[start], beat - frame, beat + frame);
                Assert.InRange(strums[start + 2] - strums[start + 1], beat / 2 - frame, beat / 2 + frame);
            }
        }

        [Fact]
        public void PatternsRepeatAtTheTempoUntilReleasedAndFollowTheMetronomeTempo()
        {
            // Holding pattern 1 for 4.9 s at tempo 120 covers one repeat at 4 s. Pattern 2 then
            // plays on another chord. Holding arrow_up for 1.9 s raises the metronome tempo before
            // pattern 1 runs again.
            string output = new PlayerRun().Play(
                Hold + "1Button", "wait 4.9", "release", "wait 1",
                "tap ChordsPanel/ChordButton2", Hold + "2Button", "wait 4.2", "release",
                "tap Main Camera/Metronome/metronomOFF", "wait 1.5",
                "press Main Camera/Metronome/metronomeGUI/MetronomGUI/TapVolume_Side/arrow_up", "wait 1.9", "release",
                "look", "tap Main Camera/Metronome/closeSide/close", "wait 2",
                Hold + "1Button", "wait 3.5", "release", "wait 1");

            List<float> atTempo120 = Strums(output, Hold + "1Button");
            AssertPattern1Timing(atTempo120, 0.5f);
            // After release, nothing sounds from 5 to 5.8 s after the first strum, before the next
            // pattern starts.
            Assert.DoesNotContain(Times(output, Hold + "1Button", "", "String"), time => time > atTempo120[0] + 5f && time < atTempo120[0] + 5.8f);
            // These notes come from between the wait 4.2 echo and the next command, while pattern
            // 2 plays on the second chord.
            Assert.DoesNotContain("E2", PlayerRun.Notes(output, "wait 4.2"));
            List<float> effects = Times(output, Hold + "2Button", "StrummingEffect");
            // StrummingEffect sounds come two beats apart at tempo 120, so 1 s, within 20 ms.
            Assert.InRange(effects[1] - effects[0], 0.98f, 1.02f);
            int tempo = int.Parse(PlayerRun.Texts(output, "tempoValue_txt").Single());
            Assert.InRange(tempo, 160, 200);
            // The beat follows the new tempo: at 180 it is 60/180, about 0.333 s, so the repeat
            // falls near 2.67 s, inside the 3.5 s hold.
            AssertPattern1Timing(Strums(output.Substring(output.LastIndexOf("> look")), Hold + "1Button"), 60f / tempo);
        }
    
        static float[] StringVolumes()
        {
            float[] volumes = new float[6];
            for (int i = 0; i < 6; i++)
            {
                // Relies on String0Volume to String5Volume being consecutive enum members.
                AudioManager.Instance.AudioMixerGetParameterValue(AudioManager.AudioMixerParameters.String0Volume + i, out volumes[i]);
            }
            return volumes;
        }

        [Fact]
        public void MutingSoundsEachStringOnceThenDampsThemUntilEachIsPlayedAgain()
        {
            List<string> sounds = new List<string>();
            Action<string> listen = line => { if (line.StartsWith("sound:")) sounds.Add(line); };
            Engine.Logged += listen;
            game.Press("Main Camera/GUI/StrummingMenu/Strumming4Button");
            // Pattern 4 sounds each string once and then damps them all.
            Engine.Run(1.5f);
            Engine.Logged -= listen;

            Assert.Equal(6, sounds.Count(line => Regex.IsMatch(line, " on String[0-5]")));
            // A level below -75 counts as damped.
            Assert.All(StringVolumes(), volume => Assert.True(volume < -75f));
            game.Release();
            Engine.Run(0.5f);
            // Releasing the button does not undo the damping.
            Assert.All(StringVolumes(), volume => Assert.True(volume < -75f));
            game.Press(new Vector2(0, 1f));
            game.Release();
            // Playing string 0 at (0, 1) restores it to 0, while string 1 stays damped.
            Assert.Equal(0f, StringVolumes()[0]);
            Assert.True(StringVolumes()[1] < -75f);
        }

        /// <summary>
        /// The string sounds (note, string index) logged while an action runs.
        /// </summary>
        static List<Match> StringSounds(Action action)
        {
            List<Match> sounds = new List<Match>();
            Action<string> listen = line => { Match match = Regex.Match(line, @"^sound: (\S+) on String(\d)"); if (match.Success) sounds.Add(match); };
            Engine.Logged += listen;
            action();
            Engine.Logged -= listen;
            return sounds;
        }

        [Fact]
        public void TwoFingersOnTheStringsEachSoundTheStringsTheyCrossOnce()
        {
            List<Match> sounds = StringSounds(delegate
            {
                // Touch 0 rests on one string; touch 1, chosen by the second argument, starts
                // below it and moves down 0.3 per step.
                game.Press(new Vector2(-6f, -0.3f));
                game.Press(new Vector2(0f, -2.6f), 1);
                for (int step = 1; step <= 10; step++)
                {
                    game.Move(new Vector2(0f, -2.6f - 0.3f * step), 1);
                }
                for (int step = 1; step <= 10; step++)
                {
                    game.Move(new Vector2(-6f, -0.3f + 0.15f * step));
                }
                game.Release();
                for (int step = 1; step <= 10; step++)
                {
                    game.Move(new Vector2(0f, -5.6f + 0.3f * step), 1);
                }
                game.Release(1);
            });

            // the first finger lands on 1, the second crosses 3 to 5, the first 1 to 0, then the second alone 5 to 3
            Assert.Equal("1345" + "0" + "43", string.Concat(sounds.Select(sound => sound.Groups[2].Value)));
        }

        [Fact]
        public void APatternPressedWhileAnotherPlaysTakesItsPlace()
        {
            ChordsManager chords = GameManager.Instance.ChordsManager;
            Chord active = chords.ActiveChord;
            // Dm is made active so the expected notes are known; the previous chord is put back at
            // the end because the engine is shared.
            chords.ActiveChord = chords.UserChords.Find(chord => chord.FullName == "Dm");
            game.Press("Main Camera/GUI/StrummingMenu/Strumming1Button");
            Engine.Run(1.2f);
            List<Match> sounds = StringSounds(delegate
            {
                // Pattern 3 is pressed with a second touch while pattern 1 still plays.
                game.Press("Main Camera/GUI/StrummingMenu/Strumming3Button", 1);
                Engine.Run(2.1f);
            });
            game.Release(1);
            game.Release();
            chords.ActiveChord = active;

            // From the moment pattern 3 is pressed, the sounds follow its sequence on Dm, with
            // nothing left from pattern 1.
            Assert.StartsWith("D3 D3 A3 D4 F4 D4 A3 D3 D3", string.Join(" ", sounds.Select(sound => sound.Groups[1].Value)));
        }

        [Fact]
        public void PatternTimesComeFromMeasureBeatAndTickAtTheTempoAndCloseTheTwoMeasures()
        {
            StrummingModel model = new StrummingModel();
            model.UpdateTempo(120);
            List<double[]> pattern = model.GetStrummingPattern(0);

            // At tempo 120 the first step is 0, 0.25 and 5. The steps' first entries add up to 4
            // s, two 4/4 measures of 0.5 s beats, and the last step holds -1 in its third entry.
            Assert.Equal(new[] { 0, 0.25, 5 }, pattern[0]);
            Assert.Equal(20 / 1920.0, pattern[1][0], 6);
            Assert.Equal(4, pattern.Sum(step => step[0]), 6);
            Assert.Equal(-1, pattern[pattern.Count - 1][2]);
            model.UpdateTempo(60);
            // Halving the tempo doubles the second entry and the total, to 0.5 and 8 s.
            Assert.Equal(new[] { 0, 0.5, 5 }, model.GetStrummingPattern(0)[0]);
            Assert.Equal(8, model.GetStrummingPattern(0).Sum(step => step[0]), 6);
        }

        [Fact]
        public void AMalformedStrummingLineIsReadAsZeroOrLeftOutInAnyLocale()
        {
            StrummingXmlData data = new StrummingXmlData();
            data.metrum = 4;
            // The lines are one complete line, one with an x where a number belongs, one with only
            // five fields, and one with a decimal fraction.
            data.stringTiming = new List<string> { "1 1 0 480 0 5", "1 2 x 480 0 4", "1 3 0 480 0", "1 4 0.5 480 0 -2" };

            CultureInfo culture = CultureInfo.CurrentCulture;
            // A non-invariant culture is active while parsing, so 0.5 reads correctly only if
            // parsing does not use the current culture; it is restored before the asserts.
            CultureInfo.CurrentCulture = new CultureInfo("fa-IR");
            Strumming strumming = new Strumming(data);
            CultureInfo.CurrentCulture = culture;

            // The five-field line is left out and the x is read as 0.
            Assert.Equal(3, strumming.StringTiming.Count);
            Assert.Equal(new double[] { 1, 2, 0, 480, 0, 4 }, strumming.StringTiming[1]);
            Assert.Equal(new double[] { 1, 4, 0.5, 480, 0, -2 }, strumming.StringTiming[2]);
        }
    }
}
