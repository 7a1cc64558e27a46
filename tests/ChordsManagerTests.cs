/*
 * Tests ChordsManager's user chord list on Engine's PlayerPrefs, pointed at a fresh temp file for
 * each test and deleted in Dispose. Load makes a manager and reads the stored chords, so a second
 * Load shows what the first one saved.
 */
using System;
using System.IO;
using System.Linq;
using Torvotor.Guitar;
using UnityEngine;
using Xunit;

namespace Torvotor.Tests
{
    /// <summary>
    /// The user's chord list rules, on the engine's PlayerPrefs (a file of the test's own).
    /// </summary>
    [Collection("Engine")]
    public class ChordsManagerTests : IDisposable
    {
        readonly string prefs = Path.Combine(Path.GetTempPath(), "guitar-chords-" + Guid.NewGuid().ToString("N") + ".xml");

        public ChordsManagerTests()
        {
            Engine.PlayerPrefsPath = prefs;
        }

        public void Dispose()
        {
            File.Delete(prefs);
        }

        static ChordsManager Load()
        {
            ChordsManager manager = new ChordsManager();
            manager.LoadChordsFromXml();
            return manager;
        }

        [Fact]
        public void TheListTakesNoDuplicateAtMostTwelveAtLeastOneAndIsReloaded()
        {
            ChordsManager manager = Load();

            // C is already among the six starting chords and H is not a key note, so both are
            // refused. Six m7 chords then fill the list to twelve.
            Assert.False(manager.TryAddUserChord("C", ""));
            Assert.False(manager.TryAddUserChord("H", ""));
            foreach (string keyNote in new[] { "C#", "D#", "F#", "G#", "A#", "B" })
            {
                Assert.True(manager.TryAddUserChord(keyNote, "m7"));
            }
            Assert.False(manager.TryAddUserChord("B", ""));
            Assert.Equal(12, manager.UserChords.Count);
            manager.ActiveChord = manager.UserChords[7];

            ChordsManager reloaded = Load();
            Assert.Equal(manager.UserChords.Select(chord => chord.Id), reloaded.UserChords.Select(chord => chord.Id));
            // Index 7 is the second chord added, D#m7, and its id reads key note, name and
            // derivation.
            Assert.Equal("D#;m7;1", reloaded.ActiveChord.Id);

            while (reloaded.UserChords.Count > 1)
            {
                Assert.True(reloaded.RemoveUserChord(reloaded.UserChords[0]));
            }
            Assert.True(reloaded.RemoveUserChord(reloaded.UserChords[0]));
            Assert.Equal("B;m7;1", reloaded.UserChords.Single().Id);
        }
    }
}
