/*
 * Drives the screens around a run through a Session: the game over, sharing, sign-in, rate-us,
 * ads, languages, back navigation and saved data. ToGameOver plays from the start screen to the
 * game over, Again goes back to the start screen, and ToRateUs repeats runs until the rate-us
 * offer slides onto the screen. Saved and X read state by reflection and through the host's
 * inspect command. Each test opens its own Session, and the persistence tests share a data folder
 * between two sessions so the second one reads what the first one saved.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class ServiceTests
{
    /// <summary>Plays a run from the start screen to the game over (back on the retry screen); returns the log.</summary>
    static string ToGameOver(Session s)
    {
        // After tapping play, it waits three seconds and steers left for half a second, then lets
        // the run go on until the rider falls.
        string log = s.Type("tap Canvas/start_screen/play_button\nwait 3\nhold LeftArrow 0.5"), screen = "";
        // The screen starts empty, so the first check passes. The loop gives up after about 60
        // seconds, and any caller that then asserts on the game over fails.
        for (int i = 0; i < 60 && !screen.Contains("* Canvas/game_over/buttons_panel/play_button"); i++)
        {
            // When the retry offer shows, its back button declines it so the run can end on the
            // game over.
            log += s.Do(screen.Contains("* Canvas/retry/back_button") ? "tap Canvas/retry/back_button" : "wait 1");
            screen = s.Screen();
        }
        // The two seconds after the game over are part of the returned log.
        return log + s.Do("wait 2");
    }

    /// <summary>The game over's play button, then the start screen again.</summary>
    static string Again(Session s)
    {
        // Returns the log of the tap and of the two seconds after it, during which the start
        // screen comes back.
        return s.Do("tap Canvas/game_over/buttons_panel/play_button") + s.Do("wait 2");
    }

    static object Saved(Session s, string field)
    {
        // Reads a public instance field, by name, of the object held in Game's static SaveData
        // member. An unknown name makes GetField return null, and the call then throws.
        object data = s.Get("Game", "SaveData");
        return data.GetType().GetField(field).GetValue(data);
    }

    /// <summary>The x of an object on the screen, to tell an offer that slid in from one left off it.</summary>
    static float X(Session s, string name)
    {
        // Takes the first number after "position=(" in the inspect output, so "position=(-67.8,
        // 0.0, -39.2)" gives -67.8. Parsing with the invariant culture keeps "." as the decimal
        // point on any machine.
        return float.Parse(Regex.Match(s.Do("inspect " + name), @"position=\((-?[\d.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>Plays until a game over offers rate-us, taking the first gift when it is offered.</summary>
    static string ToRateUs(Session s)
    {
        ToGameOver(s);
        // Tries at most five more times while the rate-us panel is still left of the screen.
        for (int i = 0; i < 5 && X(s, "rateUs_panel") < 0; i++)
        {
            // A free gift on screen is claimed first; no new run is played on that pass, and the
            // loop checks again.
            if (X(s, "freeGift_panel") > 0)
                s.Type("tap Canvas/game_over/panels/freeGift_panel/img\ntap Canvas/free_gift/gift_button\nwait 5\ntap Canvas/free_gift/play_button\nwait 2");
            else
            {
                // Otherwise another run is played to reach the next game over.
                Again(s);
                ToGameOver(s);
            }
        }
        // Fails if five tries did not bring the rate-us panel on screen.
        Assert.True(X(s, "rateUs_panel") > 0);
        return s.Screen();
    }

    [Fact]
    public void ShareHandsTheSnapshotAndMessageOnAndTheFrameSlidesAway()
    {
        using (Session s = new Session())
        {
            s.Do("wait 5");
            ToGameOver(s);
            // The log covers the share tap and two seconds after it.
            string log = s.Do("tap Canvas/game_over/buttons_panel/share_button") + s.Do("wait 2");
            // The snapshot is expected in the persistent folder under this session's data path.
            string file = Path.Combine(s.dataPath, "persistent", "share.jpg");
            Assert.Matches(@"share: I scored \d+ on ", log);
            Assert.Matches(@"My top score is \d+\. Play now! ", log);
            // The shared text ends with the snapshot's path, after a space.
            Assert.EndsWith(" " + file + "\n", log);
            Assert.True(new FileInfo(file).Length > 0);
            Assert.Contains("* Canvas/share_panel\n", s.Screen());
            // Tapping the frame dismisses it.
            s.Type("tap share_panel\nwait 1");
            Assert.DoesNotContain("share_panel", s.Screen());

            s.Type("tap Canvas/game_over/buttons_panel/character_button\nwait 1");
            // Sharing from the character selector names the character.
            Assert.Contains("share: BLAZE! #", s.Do("tap Canvas/character_selector/share_button") + s.Do("wait 2"));
        }
    }

    [Fact]
    public void LeaderboardAndAchievementsSignInAndShowOfflineADialog()
    {
        using (Session s = new Session())
        {
            s.Do("wait 5");
            ToGameOver(s);
            // Turns off the connectivity that the game sees.
            s.Do("net off");
            Assert.Contains("dialog: Please check your internet connection!", s.Do("tap Canvas/game_over/buttons_panel/leaderboard_button"));
            s.Do("dialog ok");
            Assert.Contains("dialog: Please check your internet connection!", s.Do("tap Canvas/game_over/buttons_panel/achievement_button"));
            s.Do("dialog ok");
            // Output holds everything since the start, so this shows no sign-in was attempted
            // while offline.
            Assert.DoesNotContain("social:", s.Output);
            s.Do("net on");
            string log = s.Do("tap Canvas/game_over/buttons_panel/leaderboard_button") + s.Do("wait 1");
            // The first online tap signs in before it shows the leaderboards.
            Assert.Contains("social: signed in as Player\nsocial: leaderboards shown", log);
            Assert.Contains("social: achievements shown", s.Do("tap Canvas/game_over/buttons_panel/achievement_button") + s.Do("wait 1"));
        }
    }

    [Fact]
    public void RateUsOpensTheStorePageRecordsTheRatingAndGivesACharacter()
    {
        using (Session s = new Session())
        {
            s.Do("wait 5");
            Assert.Contains("rateUs_panel/txt: RATE US TO EARN A GIFT", ToRateUs(s));
            s.Do("net off");
            Assert.Contains("dialog: Please check your internet connection!", s.Do("tap Canvas/game_over/panels/rateUs_panel/img"));
            s.Type("dialog ok\nnet on");
            // The offline attempt left the rating unrecorded.
            Assert.False((bool)Saved(s, "rated"));

            string log = s.Do("tap Canvas/game_over/panels/rateUs_panel/img") + s.Do("wait 2");
            Assert.Contains("url: market://details?id=", log);
            Assert.True((bool)Saved(s, "rated"));
            string screen = s.Screen();
            // The character given for rating raises the owned count to 3 of 11.
            Assert.Contains("character_selector/count_text: 3/11", screen);
            Assert.DoesNotContain("name_text: BLAZE", screen);
        }
    }

    [Fact]
    public void AnOfflineStartUsesTheCachedRemoteSettings()
    {
        string cached = Session.NewDataFolder();
        // An online start stores the remote settings in this folder.
        using (Session s = new Session(data: cached))
            s.Do("wait 1");
        // Runs the same steps on the folder with cached settings and on a fresh one; only the
        // cached one allows the gift.
        foreach (string data in new[] { cached, Session.NewDataFolder() })
            using (Session s = new Session(data: data, scene: "0"))
            {
                // Stays offline for the start, so only cached remote settings can apply; the
                // network is back on for the rest.
                s.Type("net off\nwait 5\nnet on");
                bool allowed = data == cached;
                // Without the setting, the panel's text ends right after "RATE US".
                Assert.Contains("rateUs_panel/txt: RATE US" + (allowed ? " TO EARN A GIFT" : "\n"), ToRateUs(s));
                string log = s.Do("tap Canvas/game_over/panels/rateUs_panel/img") + s.Do("wait 2");
                Assert.Contains("url: market://details?id=", log);
                // The character is given only when the gift is allowed.
                Assert.Equal(allowed, s.Screen().Contains("character_selector/count_text: 3/11"));
            }
    }

    [Fact]
    public void TheBannerFollowsTheScreensUntilAdsAreRemoved()
    {
        using (Session s = new Session())
        {
            // The banner shows at the bottom on the start screen.
            Assert.Contains("ad: admob banner shown at bottom", s.Do("wait 5"));
            // At the game over it is hidden, then shown at the top.
            Assert.Matches(@"banner hidden\n(.*\n)*ad: admob banner shown at top", ToGameOver(s));
            // From here, purchases succeed.
            s.PayingStore();
            // Two left presses reach the pack of all characters; buying it and confirming the
            // dialog removes the ads.
            s.Type("tap Canvas/game_over/buttons_panel/character_button\nwait 1\nkey LeftArrow\nkey LeftArrow\nwait 1\ntap Canvas/character_selector/packAll_button\nwait 2\ndialog ok");
            s.Type("tap Canvas/character_selector/back_button\nwait 1");
            string log = Again(s) + ToGameOver(s);
            Assert.DoesNotContain("ad:", log);
            // The second game over of the session was reached with no ad shown.
            Assert.Contains("ATTEMPT#2", s.Screen());
        }
    }

    [Fact]
    public void AnInterstitialFollowsEveryFifthGameOver()
    {
        using (Session s = new Session())
        {
            s.Do("wait 5");
            // Five game overs in one session, so the attempt counter follows n.
            for (int n = 1; n <= 5; n++)
            {
                string log = ToGameOver(s) + s.Do("wait 3");
                Assert.Contains("ATTEMPT#" + n, s.Screen());
                // Only the fifth game over brings an interstitial, shown and then closed.
                Assert.Equal(n == 5, log.Contains("ad: admob interstitial shown\nad: admob interstitial closed"));
                Again(s);
            }
        }
    }

    [Fact]
    public void LCyclesTheLanguagesRetranslatingTheTextsAndSavesTheChoice()
    {
        using (Session s = new Session())
        {
            s.Do("wait 5");
            string seen = "";
            // Presses L twelve times and reads the mode text after each press.
            for (int i = 0; i < 12; i++)
                seen += Regex.Match(s.Do("key L") + s.Screen(), @"mode_text: (.*)\n").Groups[1].Value + ",";
            // es, fr; ru, zhHans, zhHant, ko, ja and pt have no translations (the source text); de; it none; en; es.
            Assert.Equal("MODO INFINITO,MODE INFINI,ENDLESS MODE,ENDLESS MODE,ENDLESS MODE,ENDLESS MODE,ENDLESS MODE,ENDLESS MODE,ENDLOSMODUS,ENDLESS MODE,ENDLESS MODE,MODO INFINITO,", seen);
            // Twelve presses wrap back to Spanish, and that choice is saved.
            Assert.Equal("es", Saved(s, "lang").ToString());
            // The game over screen is then drawn in Spanish.
            ToGameOver(s);
            string screen = s.Screen();
            Assert.Contains("attempt_text: INTENTO#1", screen);
            Assert.Contains("best_text: RÉCORD", screen);
            Assert.Contains("earn_panel/txt: GANA MONEDAS", screen);
        }
    }

    [Fact]
    public void EscapeGoesBackAndTheQuitDialogPausesARunAndQuitsOnOk()
    {
        using (Session s = new Session())
        {
            s.Type("wait 5\ntap Canvas/start_screen/settings_button\nwait 1");
            // Escape from the settings brings up the quit dialog.
            Assert.Contains("dialog: Are you sure you want to exit? [Ok] [Cancel]", s.Do("key Escape") + s.Do("wait 1"));
            s.Do("dialog cancel");
            // After cancel, the start screen shows and the settings are gone.
            Assert.Contains("* Canvas/start_screen/settings_button", s.Screen());
            Assert.DoesNotContain("Canvas/settings/", s.Screen());
            // Opening and closing the selector adds panels to the back history.
            s.Type("tap Canvas/start_screen/character_button\nwait 1\ntap Canvas/character_selector/back_button\nwait 1");
            ToGameOver(s);
            // From settings opened at the game over, Escape and cancel lead back to the game over.
            s.Type("tap Canvas/game_over/buttons_panel/settings_button\nwait 1\nkey Escape\nwait 1\ndialog cancel");
            Assert.Contains("* Canvas/game_over/buttons_panel/play_button", s.Screen());
            Assert.DoesNotContain("Canvas/settings/", s.Screen());
            // The history keeps its newest panels: a second back stays on the game over, not the start screen of before the run.
            s.Type("key Escape\nwait 1\ndialog cancel");
            Assert.Contains("* Canvas/game_over/buttons_panel/play_button", s.Screen());

            Again(s);
            s.Type("tap Canvas/start_screen/play_button\nwait 2\nkey Escape");
            // Escape during a run pauses it.
            Assert.True((bool)s.Get("Game", "isPaused"));
            Assert.Contains("* Canvas/background_image", s.Screen());
            s.Type("dialog cancel\nwait 2");
            // Cancelling the quit dialog leaves the run paused.
            Assert.True((bool)s.Get("Game", "isPaused"));
            Assert.DoesNotContain("quit:", s.Output);
            s.Do("key Escape");
            // Escape again, then OK, quits.
            Assert.Contains("quit: Application.Quit", s.Do("dialog ok"));
        }
    }

    [Fact]
    public void CoinsBestScoresCharactersAndSettingsSurviveARestart()
    {
        string data = Session.NewDataFolder();
        int coins, best;
        using (Session s = new Session(data: data))
        {
            // Flips the mute and vibration toggles so the next session can check they were saved.
            s.Type("wait 5\ntap Canvas/start_screen/settings_button\nwait 1\ntap Canvas/settings/container/muteSound_zaltaNoToggle\ntap Canvas/settings/container/vibration_zaltaNoToggle\ntap Canvas/settings/back_button\nwait 1");
            s.PayingStore();
            // Buys the character two places to the right and plays with it.
            s.Type("tap Canvas/start_screen/character_button\nwait 1\nkey RightArrow\nkey RightArrow\nwait 1\ntap Canvas/character_selector/buy_button\nwait 2\ndialog ok\ntap Canvas/character_selector/play_button\nwait 2");
            ToGameOver(s);
            // Keeps the coins and best score to compare after the restart.
            coins = (int)s.Get("Game", "coins");
            best = (int)Saved(s, "highScore");
            Assert.True(coins > 0 && best > 0);
        }
        using (Session s = new Session(data: data))
        {
            string log = s.Do("wait 5");
            // No intro sound plays when the second session starts on this data.
            Assert.DoesNotContain("sound: intro", log);
            Assert.Contains("coin_text: " + coins + "\n", s.Screen());
            s.Type("tap Canvas/start_screen/character_button\nwait 1");
            Assert.Contains("name_text: DASH", s.Screen());
            Assert.Contains("count_text: 3/11", s.Screen());
            s.Type("tap Canvas/character_selector/back_button\nwait 1\ntap Canvas/start_screen/settings_button\nwait 1");
            // The toggle images show the settings saved by the first session.
            Assert.Contains("muteSound_zaltaNoToggle [image muteSound_zaltaNoToggle_on]", s.Screen());
            Assert.Contains("vibration_zaltaNoToggle [image vibration_zaltaNoToggle_off]", s.Screen());
            // The best score read back matches the one saved before the restart.
            Assert.Equal(best, (int)Saved(s, "highScore"));
        }
    }
}
