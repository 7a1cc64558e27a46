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
            foreach (string chord in new[] { "G7", "F", "C", "E7", "Dm", "Am" })
            {
                Assert.Contains("/Text: " + chord + "\n", output);
            }
            Assert.Contains("sound: E4 on String", output);
        }
    }
}
