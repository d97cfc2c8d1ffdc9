/*
 * Drives one session from the splash through the start screen into a run, checking logged events
 * and screen text.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashGivesWayToTheStartScreenAndPlayStartsARun()
    {
        using (Session s = new Session(scene: "0"))
        {
            // A single five-unit wait has to cover both the splash and the main scene's start-up.
            string log = s.Do("wait 5");
            Assert.Contains("sound: splash", log);
            Assert.Contains("scene: MainScene", log);
            Assert.Contains("sound: intro", log);
            Assert.Contains("facebook: initialized", log);
            Assert.Contains("store: initialized", log);
            string screen = s.Screen();
            Assert.Contains("Canvas/start_screen/mode_text: ENDLESS MODE", screen);
            Assert.Contains("Canvas/topBar/coin_text: 0", screen);
            Assert.Contains("Lifebar/heart_1 [image", screen);
            Assert.Contains("Lifebar/heart_2 [image", screen);
            Assert.Contains("Canvas/logo [image", screen);

            s.Do("tap Canvas/start_screen/play_button");
            s.Do("wait 4");
            // After the four-unit wait, the score may be anywhere from 3 to 5, not one exact
            // value.
            Assert.Matches(@"score_text: [3-5]\n", s.Screen());
            // Any recorded exception fails the test, even when every screen check passed.
            Assert.Equal(0, s.Exceptions);
        }
    }
}
