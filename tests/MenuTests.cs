/*
 * Facts drive the default scene through its menus with command scripts: the character selector,
 * store purchases (declined, offline and paid), the game over offers and prize, and the settings.
 * Of reads members of live objects by reflection, Keys repeats a key and Drag builds a one-finger
 * swipe. Facts that check saving pass one session's dataPath into later sessions.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Screen path prefixes of the selector, game over and settings panels; each ends in a slash so
    /// a child name can be appended.
    /// </summary>
    const string Sel = "Canvas/character_selector/", Over = "Canvas/game_over/", Set = "Canvas/settings/";

    /// <summary>A field or property of one of the game's objects.</summary>
    static object Of(object o, string member)
    {
        // A property wins over a field of the same name; when neither exists, GetField returns
        // null and the GetValue call throws NullReferenceException.
        var p = o.GetType().GetProperty(member);
        return p != null ? p.GetValue(o) : o.GetType().GetField(member).GetValue(o);
    }

    static void Keys(Session s, string key, int times)
    {
        // Each press is a separate Do call; a times of zero or less sends nothing.
        for (int i = 0; i < times; i++) s.Do("key " + key);
    }

    /// <summary>A finger put down mid-screen, moved to x, held still and lifted.</summary>
    static string Drag(int x)
    {
        // The finger starts at x 500, so Drag(600) moves it 100 pixels right and Drag(393) 107
        // pixels left.
        return "touch begin 500 640\ntouch move " + x + " 640\nwait 0.2\ntouch end " + x + " 640\nwait 1";
    }

    [Fact]
    public void SelectorWalksTheRosterAndItsChoiceRidesTheNextRun()
    {
        using (Session s = new Session())
        {
            s.Type("wait 6\ntap Canvas/start_screen/character_button");
            string screen = s.Screen();
            Assert.Contains(Sel + "count_text: 2/11", screen);
            Assert.Contains(Sel + "name_text: BLAZE", screen);
            Keys(s, "RightArrow", 2);
            screen = s.Screen();
            Assert.Contains(Sel + "name_text: DASH", screen);
            Assert.Contains("* " + Sel + "buy_button [", screen);
            Assert.Contains(Sel + "buy_button/price_text: $0.99", screen);
            Assert.DoesNotContain(Sel + "play_button", screen);
            Keys(s, "RightArrow", 5);
            Assert.Contains(Sel + "name_text: ???\n  " + Sel + "hidden_text: SECRET CHARACTER", s.Screen());
            // Trace from BLAZE at position p: two and then five right presses reach p+7, and eight
            // left presses reach p-1, which is RANDOM; the two single left presses below give
            // packAll at p-2 and pack8 at p-3.
            Keys(s, "LeftArrow", 8);
            Assert.Contains(Sel + "name_text: RANDOM", s.Screen());
            s.Type(Drag(600));
            Assert.Contains(Sel + "name_text: RANDOM", s.Screen());
            s.Do("key LeftArrow");
            Assert.Contains("* " + Sel + "packAll_button", s.Screen());
            s.Do("key LeftArrow");
            Assert.Contains("* " + Sel + "pack8_button", s.Screen());

            // Turning random themes on and then stepping the theme selector right shows CITY, with
            // the random toggle still on.
            s.Type("tap " + Sel + "randomTheme_toggle\ntap " + Sel + "theme_selector/right_button");
            screen = s.Screen();
            Assert.Contains("randomTheme_toggle [image randomTheme_toggle_on]", screen);
            Assert.Contains("halloweenTheme_toggle [image halloweenTheme_toggle_off]", screen);
            Assert.Contains("theme_image [image CITY]", screen);
            s.Do("tap " + Sel + "theme_selector/left_button"); // back to the random world
            Assert.Contains("theme_image [image random_theme]", s.Screen());
            s.Do("tap " + Sel + "theme_selector/right_button");
            s.Do("tap " + Sel + "back_button");
            Assert.Contains("Canvas/start_screen/mode_text", s.Screen());

            // From the start screen, a 107-pixel leftward drag and then play must log a
            // CharacterChanged event for NOVA.
            Assert.Contains("CharacterChanged/NOVA", s.Type("tap Canvas/start_screen/character_button\n" + Drag(393) + "\ntap " + Sel + "play_button\nwait 2"));
            // The run's music follows the theme left selected above, CITY.
            Assert.Contains("sound: CITY music", s.Type("tap Canvas/start_screen/play_button\nwait 2"));
            Assert.Equal("NOVA", Of(Of(s.Get("Game", "Player"), "character"), "name"));
            // Sixty seconds end the run; opening the selector from game over and going back must
            // return to game over, not the start screen.
            s.Type("wait 60\ntap " + Over + "buttons_panel/character_button\ntap " + Sel + "back_button");
            Assert.Contains(Over + "attempt_text", s.Screen());
            Assert.Equal(0, s.Exceptions);
        }
    }

    [Fact]
    public void PurchasesAreDeclinedOrNeedTheInternetAndRestoreIsNotOffered()
    {
        using (Session s = new Session())
        {
            s.Type("wait 6\ntap Canvas/start_screen/character_button");
            Keys(s, "RightArrow", 2);
            // Two right presses from BLAZE reach DASH; the default store declines the purchase and
            // the failure reason is logged.
            string log = s.Type("tap " + Sel + "buy_button\nwait 1");
            Assert.Contains("store: purchase of com.example.hoverboard.dash declined", log);
            Assert.Contains("error: PURCHASE FAILED: PaymentDeclined", log);
            Assert.Contains("* " + Sel + "buy_button", s.Screen());
            // From DASH at p+2, four left presses land on packAll at p-2.
            Keys(s, "LeftArrow", 4);
            Assert.Contains("packall declined", s.Type("tap " + Sel + "packAll_button\nwait 1"));
            // With the network off, the check dialog is answered with dialog ok and no store line
            // may appear, so no purchase is made; the count stays at 2/11.
            log = s.Type("net off\ntap " + Sel + "packAll_button\nwait 1\ndialog ok\nnet on");
            Assert.Contains("dialog: Please check your internet connection!", log);
            Assert.DoesNotContain("store:", log);
            Assert.Contains(Sel + "count_text: 2/11", s.Screen());

            s.Type("tap " + Sel + "back_button\ntap Canvas/start_screen/settings_button");
            Assert.Contains("removeads declined", s.Type("tap " + Set + "container/removeAds_button\nwait 1"));
            Assert.DoesNotContain("restorePurchases_button", s.Screen());
        }
    }

    [Fact]
    public void PaidPurchasesUnlockAndAreSaved()
    {
        string data;
        using (Session s = new Session())
        {
            // The first session's data folder is reused by both later sessions, so what it saves
            // is what they load.
            data = s.dataPath;
            s.PayingStore();
            Assert.Contains("ad: admob banner shown", s.Do("wait 6"));
            Assert.Contains("removeads paid", s.Type("tap Canvas/start_screen/settings_button\ntap " + Set + "container/removeAds_button\nwait 1"));
        }
        using (Session s = new Session(data: data))
        {
            s.PayingStore();
            Assert.DoesNotContain("ad: admob banner shown", s.Do("wait 6"));
            s.Do("tap Canvas/start_screen/character_button");
            // Three left presses from BLAZE reach pack8 at p-3; its paid unlock raises the count
            // from 2 to 9, and one right press then reaches packAll.
            Keys(s, "LeftArrow", 3);
            Assert.Contains("dialog: Halloween pack has been successfully unlocked!", s.Type("tap " + Sel + "pack8_button\nwait 1\ndialog ok"));
            Assert.Contains(Sel + "count_text: 9/11", s.Screen());
            s.Do("key RightArrow");
            Assert.Contains("dialog: All characters have been successfully unlocked!", s.Type("tap " + Sel + "packAll_button\nwait 1\ndialog ok"));
        }
        using (Session s = new Session(data: data))
        {
            // This session installs no paying store, yet all 11 characters stay unlocked from the
            // saved data.
            s.Type("wait 6\ntap Canvas/start_screen/character_button");
            Assert.Contains(Sel + "count_text: 11/11", s.Screen());
        }
    }

    [Fact]
    public void GameOverGivesTheGiftEarnsCoinsAndSpinsThePrize()
    {
        using (Session s = new Session())
        {
            s.Type("wait 6\ntap Canvas/start_screen/play_button\nwait 60");
            // Earn needs the network: offline, tapping it only brings up the check dialog.
            Assert.Contains("dialog: Please check your internet connection!", s.Type("net off\ntap " + Over + "panels/earn_panel/img\ndialog ok\nnet on"));

            int coins = (int)s.Get("Game", "coins");
            s.Type("tap " + Over + "panels/freeGift_panel/img\ntap Canvas/free_gift/gift_button\nwait 3");
            // The gift is the coin difference across the gift screen and must land between 50 and
            // 60.
            int gift = (int)s.Get("Game", "coins") - coins;
            Assert.InRange(gift, 50, 60);
            // The status and coin lines must be adjacent in the listing, joined by a newline and a
            // two-space indent.
            Assert.Contains("free_gift/status_text: FREE GIFT IN 5H 59M\n  Canvas/free_gift/coin_text: " + gift, s.Screen());
            s.Do("tap Canvas/free_gift/play_button");

            // Each return to game over draws the offers again; earn is tapped whenever it is drawn.
            for (int i = 0; i < 40 && (int)s.Get("Game", "coins") < 200; i++)
            {
                // Going to settings and back returns to game over and draws the offers again; at
                // most 40 rounds run, stopping once coins reach 200, the prize's price as checked
                // after the spin.
                s.Type("tap " + Over + "buttons_panel/settings_button\ntap " + Set + "back_button\nwait 1");
                // An earn panel whose inspected position starts with a minus sign is taken as not
                // drawn this round.
                if (s.Do("inspect " + Over + "panels/earn_panel").Contains("position=(-")) continue;
                coins = (int)s.Get("Game", "coins");
                Assert.Contains("ad: vungle video closed", s.Type("tap " + Over + "panels/earn_panel/img\nwait 2"));
                Assert.Contains("earn_panel/txt: YOU EARNED 25 COINS!", s.Screen());
                s.Do("wait 3");
                Assert.Equal(coins + 25, s.Get("Game", "coins"));
            }

            for (int i = 0; i < 10 && s.Do("inspect " + Over + "panels/winPrize_panel").Contains("position=(-"); i++)
                s.Type("tap " + Over + "buttons_panel/settings_button\ntap " + Set + "back_button\nwait 1");
            coins = (int)s.Get("Game", "coins");
            // The prize screen is opened, left by its back button and opened again before the
            // spin.
            s.Type("tap " + Over + "panels/winPrize_panel/img\ntap Canvas/prize/back_button\nwait 1\ntap " + Over + "panels/winPrize_panel/img");
            string log = s.Type("tap Canvas/prize/spin_button\nwait 6");
            Assert.Equal(coins - 200, s.Get("Game", "coins"));
            // 18 is the length of CharacterUnlocked/, so a log holding CharacterUnlocked/NOVA
            // followed by a space yields NOVA.
            string name = log.Substring(log.IndexOf("CharacterUnlocked/") + 18).Split(' ')[0];
            Assert.Contains("Canvas/prize/name_text: " + name, s.Screen());
            s.Do("tap Canvas/prize/play_button");
            Assert.Contains(Over + "attempt_text", s.Screen());
            s.Do("tap " + Over + "buttons_panel/play_button"); // the prize's flash left the cover opaque: it stays on
            Assert.Contains("Canvas/background_image [image", s.Screen());
            Assert.Equal(0, s.Exceptions);

            Type game = s.Get("Game", "Instance").GetType();
            // GetTimerString is static, so it is invoked with a null target; the cases show zero
            // days and hours dropped and leftover seconds cut, 3:59 giving 3M.
            Func<TimeSpan, object> timer = t => game.GetMethod("GetTimerString").Invoke(null, new object[] { t });
            Assert.Equal("FREE GIFT IN 1D 2H 3M", timer(new TimeSpan(1, 2, 3, 0)));
            Assert.Equal("FREE GIFT IN 2H 3M", timer(new TimeSpan(2, 3, 0)));
            Assert.Equal("FREE GIFT IN 3M", timer(new TimeSpan(0, 3, 59)));
        }
    }

    [Fact]
    public void PrizeUnlocksOnlyCharactersForSaleUntilNoneIsLeft()
    {
        using (Session s = new Session())
        {
            s.Do("wait 6");
            Type game = s.Get("Game", "Instance").GetType();
            // The static coins property is set to 5000, enough for 25 spins at 200 each.
            game.GetProperty("coins").SetValue(null, 5000);
            var won = new List<string>();
            object c;
            // UnlockRandomCharacter is called until it returns null; each character returned must
            // be neither special nor hidden nor already won.
            while ((c = game.GetMethod("UnlockRandomCharacter").Invoke(null, null)) != null)
            {
                Assert.False((bool)Of(c, "special") || (bool)Of(c, "hidden") || won.Contains((string)Of(c, "name")));
                won.Add((string)Of(c, "name"));
            }
            Assert.Equal(8, won.Count);
            // Eight unlocks at 200 each leave 5000 - 1600 = 3400 coins.
            Assert.Equal(5000 - 8 * 200, s.Get("Game", "coins"));
        }
    }

    [Fact]
    public void SettingsAreSavedLinksOpenAndBackReturnsWhereTheyCameFrom()
    {
        string data;
        using (Session s = new Session())
        {
            data = s.dataPath;
            // The world slider is set to 0, which the second session reads back as currentTheme 0.
            s.Type("wait 6\ntap Canvas/start_screen/settings_button\nslide " + Set + "container/world_slider 0");
            Assert.Contains("url: http://www.studio.example", s.Do("tap " + Set + "container/LHDlogo"));
            Assert.Contains("dialog: Please check your internet connection!", s.Type("net off\ntap " + Set + "container/LHDlogo\ndialog ok\nnet on\ntap " + Set + "back_button"));
            Assert.Contains("Canvas/start_screen/mode_text", s.Screen());
            s.Type("tap Canvas/start_screen/play_button\nwait 60\ntap " + Over + "buttons_panel/settings_button");
            // Each tap flips one toggle once, in the settings opened from game over; back must
            // then return there.
            foreach (string toggle in new[] { "muteSound", "muteEffects", "shadows", "vibration", "controls" })
                s.Do("tap " + Set + "container/" + toggle + "_zaltaNoToggle");
            s.Do("tap " + Set + "back_button");
            Assert.Contains(Over + "attempt_text", s.Screen());
        }
        using (Session s = new Session(data: data))
        {
            // After the first session's toggles, neither startup nor opening settings may print a
            // sound line.
            Assert.DoesNotContain("sound:", s.Do("wait 6") + s.Do("tap Canvas/start_screen/settings_button"));
            Assert.Equal(0, Of(Of(s.Get("Game", "Environment"), "proceduralGround"), "currentTheme"));
            string screen = s.Screen();
            foreach (string toggle in new[] { "muteSound_zaltaNoToggle_on", "muteEffects_zaltaNoToggle_on", "shadows_zaltaNoToggle_on", "vibration_zaltaNoToggle_off", "controls_zaltaNoToggle_on" })
                Assert.Contains(toggle, screen);
        }
    }
}
