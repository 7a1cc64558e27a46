/*
 * Drives the menu screens and pop-ups through PlayerRun, reading the player's printed lines for
 * scene changes, opened addresses, analytics events and look output. Tests about later launches
 * reuse one PlayerRun, so its prefs file carries launch counts and choices from run to run. An
 * empty Play() is just one launch.
 */
using System.Linq;
using Xunit;

namespace Torvotor.Tests
{
    public class ScreensTests
    {
        const string Menu = "tap Main Camera/GUI/DownMenu/";
        const string Exit = "Main Camera/ExitPopUp(Clone)/";
        const string RateUs = "Main Camera/RateUsPopUp(Clone)/";

        [Fact]
        public void MoreAppsOpensEachAppsStoreAndGoesBackToTheModeOpenedLast()
        {
            // The play-mode tap makes solo mode the last mode opened, so both the list's back
            // button and escape must return there.
            string output = new PlayerRun().Play(
                "tap Main Camera/GUI/PlayModeButton", "wait 1", Menu + "MoreApps", "wait 1",
                "tap MoreAppsGUIAndroid(Clone)/lion", "tap MoreAppsGUIAndroid(Clone)/UIBackButton", "wait 1",
                Menu + "MoreApps", "wait 1", "key escape", "wait 1");

            Assert.Contains("scene: MoreAppsScene", output);
            Assert.Contains("open: market://details?id=pl.torvotor.lion\n", output);
            Assert.Contains("analytics: OtherApp lion\n", output);
            // Counts echoed command segments that show the scene, not raw occurrences, so this is
            // one per MoreApps tap.
            Assert.Equal(2, output.Split("> ").Count(part => part.Contains("scene: MoreAppsScene")));
            // Three: one from the play-mode tap and one from each return out of the list.
            Assert.Equal(3, output.Split("scene: SoloModeScene").Length - 1);
        }

        [Fact]
        public void CreditsOpenTheWebFacebookAndStoreAddressesAndGoBack()
        {
            string output = new PlayerRun().Play(
                Menu + "AboutUs", "wait 1", "tap Credits/UITorvotorButton", "tap Credits/UIFacebookButton",
                "tap Credits/UIRateUsButton", "tap Credits/UIBackButton", "wait 1", Menu + "AboutUs", "wait 1", "key escape", "wait 1");

            Assert.Contains("open: http://studio.example/\n", output);
            Assert.Contains("open: https://www.facebook.com/studio.example\n", output);
            Assert.Contains("open: market://details?id=APP_PACKAGE_ID\n", output);
            Assert.Equal(2, output.Split("scene: CreditsScene").Length - 1);
            // Three: the launch itself, the return by the back button and the return by escape.
            Assert.Equal(3, output.Split("scene: ChordModeScene").Length - 1);
        }

        [Fact]
        public void TheSurveyOpensItsAddressAndIsCounted()
        {
            string output = new PlayerRun().Play(Menu + "Survey");

            Assert.Contains("open: https://play.google.com/store/apps/details?id=com.example.app\n", output);
            Assert.Contains("analytics: OtherApp https://play.google.com/store/apps/details?id=com.example.app\n", output);
        }

        [Fact]
        public void RateUsShowsOnTheSecondAndEveryFifthLaunchUntilTheUserDeclines()
        {
            PlayerRun later = new PlayerRun();
            // Five launches on one prefs file; only the count of the range matters, not its
            // values.
            string[] laterRuns = Enumerable.Range(1, 5).Select(launch => later.Play("look", "tap " + RateUs + "RateUsNo", "look")).ToArray();
            PlayerRun never = new PlayerRun();
            string[] neverRuns = Enumerable.Range(1, 5).Select(launch => never.Play("tap " + RateUs + "RateUsDont")).ToArray();

            // The pop-up shows on launches two and five only.
            Assert.Equal(new[] { false, true, false, false, true }, laterRuns.Select(run => PlayerRun.Texts(run, "RateUsPopUp").Any()));
            // On launch two, the look after No shows the pop-up closed.
            Assert.Empty(PlayerRun.Texts(laterRuns[1].Substring(laterRuns[1].LastIndexOf("> look")), "RateUsPopUp"));
            // Tapping Don't lands only on launch two; once declined, not even launch five brings
            // the pop-up back.
            Assert.Equal(new[] { false, true, false, false, false }, neverRuns.Select(run => !run.Contains("error: nothing to touch")));
        }

        [Fact]
        public void RatingOpensTheStoreAndIsCounted()
        {
            PlayerRun run = new PlayerRun();
            run.Play();
            string output = run.Play("tap " + RateUs + "RateUsYes", "look");
            // Launches three to five, the fifth included, show no pop-up after rating.
            string[] laterRuns = Enumerable.Range(3, 3).Select(launch => run.Play("look")).ToArray();

            Assert.Contains("open: market://details?id=APP_PACKAGE_ID\n", output);
            Assert.Contains("analytics: RateUs market://details?id=APP_PACKAGE_ID\n", output);
            Assert.Empty(PlayerRun.Texts(output.Substring(output.LastIndexOf("> look")), "RateUsPopUp"));
            Assert.All(laterRuns, later => Assert.Empty(PlayerRun.Texts(later, "RateUsPopUp")));
        }

        [Fact]
        public void EscapeClosesWhatIsOpenInOrderThenAsksToQuit()
        {
            PlayerRun run = new PlayerRun();
            // Launch one only counts, so launch two opens with the rate pop-up up.
            run.Play();
            string output = run.Play(
                "key escape", "look", "tap Main Camera/Metronome/metronomOFF", "wait 1.5", "key escape", "wait 2", "look",
                Menu + "Settings", "wait 1", "key escape", "wait 1.5", "look", "key escape", "look", "key escape", "look",
                "key escape", "tap " + Exit + "RateUs", "tap " + Exit + "Yes", "look");
            // Six looks are sent, but the last follows the quit, so only five are expected to be
            // echoed and split out.
            string[] looks = PlayerRun.Looks(output);

            Assert.Empty(PlayerRun.Texts(looks[0], "RateUsPopUp"));
            Assert.Empty(PlayerRun.Texts(looks[1], "MetronomGUI"));
            Assert.Empty(PlayerRun.Texts(looks[2], "SettingsPanel"));
            Assert.Contains("Do you want to quit?", PlayerRun.Texts(looks[3], "ExitPopUp"));
            Assert.Empty(PlayerRun.Texts(looks[4], "ExitPopUp"));
            Assert.Contains("open: market://details?id=APP_PACKAGE_ID\n", output);
            // The player prints quit last and ends without reading the commands after it.
            Assert.EndsWith(" quit\n", output);
            Assert.Equal(5, looks.Length);
        }

        [Fact]
        public void AJinglePlaysOnceAfterTheStartAndTheLoadingScreenHidesAfterEachSceneChange()
        {
            string output = new PlayerRun().Play("tap Main Camera/GUI/PlayModeButton", "wait 1", "tap Main Camera/GUI/PlayModeButton", "wait 1");

            Assert.Single(output.Split("\n"), line => line.Contains("sound: Jingle"));
            // Each Hide line comes right before the new scene line, so the loading screen hides
            // once per scene change.
            Assert.Equal(2, output.Split("Hide\n").Length - 1);
            Assert.Matches(@"Hide\n\S+ scene: SoloModeScene\n", output);
            Assert.Matches(@"Hide\n\S+ scene: ChordModeScene\n", output);
        }
    }
}
