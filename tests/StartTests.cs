/*
 * Checks a fresh launch: it opens chord mode with the six default chord buttons in order, a tap at
 * (0, 1) sounds E4, and no error line appears.
 */
using Xunit;

namespace Torvotor.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensChordModeWithTheDefaultChordsAndAStringSounds()
        {
            string output = new PlayerRun().Play("look", "tap 0 1");

            Assert.Contains("scene: ChordModeScene", output);
            Assert.DoesNotContain("error", output);
            Assert.Equal(new[] { "G7", "F", "C", "E7", "Dm", "Am" }, PlayerRun.Texts(output, "ChordsPanel/ChordButton"));
            Assert.Contains("sound: E4 on String", output);
        }
    }
}
