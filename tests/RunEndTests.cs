using System.Linq;
using Xunit;

// The ends of a run: classic worlds, pause, retry, game over and the best score.
public class RunEndTests
{
    /// <summary>Runs frames until the screen or the log shows text; returns the log meanwhile.</summary>
    static string Until(Session s, string text)
    {
        string log = "";
        for (int i = 0; i < 240 && !log.Contains(text) && !s.Screen().Contains(text); i++)
            log += s.Do("wait 0.25");
        Assert.True(log.Contains(text) || s.Screen().Contains(text), "never came: " + text);
        return log;
    }

    /// <summary>Taps play once the start screen takes it; returns what starting printed.</summary>
    static string Play(Session s)
    {
        Until(s, "* Canvas/start_screen/play_button");
        s.Do("wait 1");
        return s.Do("tap Canvas/start_screen/play_button");
    }

    /// <summary>A run that ends at once: circling stops the score, the rider hits what comes.</summary>
    static void Crash(Session s)
    {
        Play(s);
        s.Type("wait 2\nhold LeftArrow 6");
        Until(s, "RETRY?");
    }

    /// <summary>The game over offers on the screen, in a fixed order.</summary>
    static string Offers(Session s)
    {
        string screen = s.Screen();
        return string.Join(" ", new[] { "earn", "freeGift", "winPrize", "rateUs", "freeGiftTimer", "coinsToGo" }.Where(p => screen.Contains("/panels/" + p + "_panel/")));
    }

    /// <summary>The worlds that the teleports out lead to, over every tile and every world's group.</summary>
    static string Teleports(Session s)
    {
        string worlds = "";
        foreach (dynamic tile in ((dynamic)s.Get("Game", "Environment")).proceduralGround.tilePool)
            foreach (dynamic group in tile.groups)
                foreach (dynamic piece in group.pool)
                    if (piece.gameObject.activeSelf && piece.GetType().Name == "Teleport") worlds += piece.theme;
        return worlds;
    }

    [Fact]
    public void ClassicModeTeleportsIntoTheNextWorld()
    {
        using (Session s = new Session(seed: 3))
        {
            s.Type("wait 6\ntap Canvas/start_screen/classic_toggle");
            Until(s, "mode_text: CLASSIC MODE");
            Assert.Contains("sound: CITY music", Play(s));
            Until(s, "score_text: 15");
            s.Do("wait 0.5");
            Assert.Contains("WarningIcon(Clone) active=True", s.Do("inspect Main Camera/WarningIcon(Clone)"));
            Assert.Equal("111111111", Teleports(s)); // the world's own, one a tile, to the next world

            string log = Until(s, "sound: teleportEnter");
            Assert.Contains("sound: DESERT music", log + s.Do("wait 0.1"));
            dynamic env = s.Get("Game", "Environment");
            Assert.Equal("DESERT ground", (string)env.proceduralGround.tilePool[1, 1].meshRenderer.sharedMaterial.name);
            Assert.Contains("rotation=(60.0, 20.0, 0.0)", s.Do("inspect Sun"));

            Until(s, "RETRY?");
            s.Type("tap Canvas/retry/back_button\nwait 2");
            Assert.Matches(@"teleportCounter_text: WORLD 2 - \d+% COMPLETED", s.Screen());
            Assert.True(((dynamic)s.Get("Game", "SaveData")).worldRecords[1] > 0); // the world's progress is kept
            Assert.Contains("best_text: TOP\n", s.Screen());

            // The next run is marked and ended against the classic best, not the endless one (none yet).
            s.Do("tap Canvas/game_over/buttons_panel/play_button");
            Play(s);
            Until(s, "HighscoreCanvas/highscore_text: TOP 19");
            Until(s, "RETRY?");
            s.Do("tap Canvas/retry/back_button");
            Assert.Contains("best_text: TOP 19\n", s.Screen());
            Assert.Contains("\nTOP 19\"", s.Do("inspect Canvas/screenshot_score/score_text")); // the snapshot's too
            Assert.Contains("My top score is 19.", s.Do("tap Canvas/game_over/buttons_panel/share_button") + s.Do("wait 2")); // and the share's
            Assert.Equal(0, s.Exceptions);
        }
    }

    [Fact]
    public void APowerUpEndingWhileTeleportsAreOutBringsBackTheWorldsOwnOnly()
    {
        using (Session s = new Session(seed: 7))
        {
            s.Type("wait 6\ntap Canvas/start_screen/classic_toggle");
            Play(s);
            Until(s, "score_text: 15");
            s.Do("key Space");
            Until(s, "sound: powerUpEnd");
            Assert.Equal("111111111", Teleports(s));
        }
    }

    [Fact]
    public void PauseStopsTimeAndSoundAndTheOverlayCountsBackIn()
    {
        using (Session s = new Session(seed: 1))
        {
            s.Do("wait 6");
            Play(s);
            s.Type("wait 3\ntap Canvas/topBar/pause_button");
            string paused = s.Screen();
            Assert.Contains("Canvas/pause_text/pause_icon [image", paused);
            Assert.Contains("* Canvas/background_image", paused);
            Assert.DoesNotContain("sound:", s.Do("wait 5"));
            Assert.Equal(paused, s.Screen());
            Assert.DoesNotContain("mute = False", s.Do("inspect Main Camera"));

            s.Do("tap Canvas/background_image");
            Assert.Contains("pause_text: 3", s.Screen());
            s.Type("wait 1\ntap Canvas/background_image"); // a second tap while counting starts no second count
            Assert.Contains("pause_text: 2", s.Screen());
            s.Do("wait 1");
            Assert.Contains("pause_text: 1", s.Screen());
            s.Do("wait 1.2");
            Assert.DoesNotContain("pause_text", s.Screen());
            Assert.DoesNotContain("mute = True", s.Do("inspect Main Camera"));
            int score = (int)s.Get("Game", "score");
            s.Do("wait 2");
            Assert.True((int)s.Get("Game", "score") > score);
            Assert.Equal(0, s.Exceptions);
        }
    }

    [Fact]
    public void RetryRevivesOnceARunKeepingTheScore()
    {
        using (Session s = new Session(seed: 1))
        {
            s.Do("wait 6");
            Play(s);
            Until(s, "RETRY?");
            string retry = s.Screen();
            Assert.Contains("retry/counter_text: 5", retry);
            Assert.DoesNotContain("buyLife_button", retry); // 21 coins: a life costs 25
            int score = (int)s.Get("Game", "score");
            s.Type("net off\ntap Canvas/retry/watchAd_button\nwait 1"); // offline: no video, the count goes on
            Assert.Contains("title_text: SORRY, NO INTERNET CONNECTION FOUND", s.Screen());
            Assert.Contains("counter_text: 4", s.Screen());
            s.Do("net on");
            Assert.Contains("ad: vungle video shown", s.Do("tap Canvas/retry/watchAd_button"));
            Until(s, "* Canvas/topBar/pause_button");
            Assert.InRange((int)s.Get("Game", "score"), score, score + 1);

            // The run's second crash goes straight to game over.
            s.Do("hold LeftArrow 6");
            Until(s, "sound: endTheme");
            s.Do("wait 2");
            Assert.DoesNotContain("RETRY?", s.Screen());
            Assert.Contains("game_over/attempt_text", s.Screen());

            // The next run's first crash offers a life for 25 coins.
            s.Do("tap Canvas/game_over/buttons_panel/play_button");
            Play(s);
            Until(s, "RETRY?");
            Assert.Contains("* Canvas/retry/buyLife_button", s.Screen());
            int coins = (int)s.Get("Game", "coins");
            score = (int)s.Get("Game", "score");
            s.Do("tap Canvas/retry/buyLife_button");
            Assert.Equal(coins - 25, (int)s.Get("Game", "coins"));
            Until(s, "* Canvas/topBar/pause_button");
            Assert.InRange((int)s.Get("Game", "score"), score, score + 1);
            Assert.Equal(0, s.Exceptions);
        }
    }

    [Fact]
    public void GameOverShowsTheBestTheAttemptAndTheOffersByTheRules()
    {
        using (Session s = new Session(seed: 1))
        {
            s.Do("wait 6");
            Crash(s);
            Until(s, "retry/counter_text: 0"); // the count runs out
            Until(s, "game_over/attempt_text");
            s.Do("wait 1");
            string over = s.Screen();
            Assert.Contains("best_text: TOP\n", over); // a new best: TOP alone
            Assert.Contains("attempt_text: ATTEMPT#1", over);
            Assert.DoesNotContain("teleportCounter", over); // no worlds in endless mode
            foreach (string button in new[] { "play", "character", "settings", "share", "leaderboard", "achievement" })
                Assert.Contains("* Canvas/game_over/buttons_panel/" + button + "_button", over);
            Assert.Equal("earn freeGift", Offers(s)); // the first gift is due at once

            s.Type("tap Canvas/game_over/panels/freeGift_panel/img\nwait 1\ntap Canvas/free_gift/gift_button");
            Until(s, "* Canvas/free_gift/play_button");
            s.Type("tap Canvas/free_gift/play_button\nwait 1");
            // No gift due, no prize within reach: the gift's timer or the coins to go, beside rate us or earn.
            Assert.Equal("rateUs freeGiftTimer", Offers(s));
            Assert.Contains("giftTimer_text: FREE GIFT IN 5H 59M", s.Screen());
            s.Type("tap Canvas/game_over/panels/rateUs_panel/img\nwait 1\ntap Canvas/character_selector/back_button\nwait 1");
            Assert.Equal("earn freeGiftTimer", Offers(s)); // rated: rate us no more

            s.Do("tap Canvas/game_over/buttons_panel/play_button"); // a new run, from the start screen
            Assert.Matches("sound: [A-Z]+ music", Play(s));
            Assert.Equal(0, s.Exceptions);
        }
    }

    [Fact]
    public void ABestScoreIsSavedShownOnTheWayAndReported()
    {
        string data = Session.NewDataFolder();
        int best;
        using (Session s = new Session(seed: 1, data: data))
        {
            s.Do("wait 6");
            Crash(s);
            Assert.Contains("analytics: event PlayerStats/NewHighscore/", s.Type("tap Canvas/retry/back_button\nwait 1"));
            Assert.Contains("social: signed in as Player", s.Do("tap Canvas/game_over/buttons_panel/leaderboard_button"));
            s.Do("tap Canvas/game_over/buttons_panel/play_button");
            Play(s);
            Until(s, "HighscoreCanvas/highscore_text: TOP 4");
            Assert.Equal(2, (int)s.Get("Game", "score"));
            Until(s, "RETRY?");
            best = (int)s.Get("Game", "score");
            string log = s.Do("tap Canvas/retry/back_button");
            Assert.Matches(@"social: score " + best + " reported to LEADERBOARD_ID_[A-Z]+DAY", log); // the run's score
            Assert.Contains("social: score " + best + " reported to LEADERBOARD_ID_HIGHSCORES", log);
        }
        using (Session s = new Session(seed: 1, data: data))
        {
            s.Do("wait 6");
            Crash(s);
            s.Type("tap Canvas/retry/back_button\nwait 1");
            Assert.Contains("best_text: TOP " + best + "\n", s.Screen());
            Assert.Equal(0, s.Exceptions);
        }
    }
}
