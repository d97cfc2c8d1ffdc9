// The run (G2–G8), played through the host as a person plays it: start, steer, coins, lives, rockets,
// bombs and the power-up, with the rules they rest on.
using System.Text.RegularExpressions;
using Xunit;

public class RunTests
{
    static int Count(string log, string line) { return Regex.Matches(log, Regex.Escape(line) + "\n").Count; }

    static int Score(Session s) { return int.Parse(Regex.Match(s.Screen(), "score_text: (\\d+)").Groups[1].Value); }

    [Fact]
    public void PlayStartsARunAfterItsOneSecondDelay()
    {
        using (Session s = new Session(seed: 2))
        {
            // Too early: the play button waits a second after the scene starts.
            s.Do("wait 0.5");
            Assert.DoesNotContain("music", s.Do("tap Canvas/start_screen/play_button"));
            Assert.Contains("start_screen/play_button", s.Screen());
            s.Do("wait 0.5");

            Assert.Contains("sound: DESERT music", s.Do("tap Canvas/start_screen/play_button"));
            string tile = s.Do("inspect Game/EnvironmentManager/ProceduralGround/Tile(Clone)");
            s.Do("wait 3.1");
            string screen = s.Screen();
            Assert.Contains("score_text: 3\n", screen);
            Assert.Contains("* Canvas/topBar/pause_button", screen);
            Assert.Contains("coin_bar/fill [image", screen);
            Assert.Contains("reloading_bar/fill [image", screen);
            Assert.Contains("position=(63.9, 0.0, 63.9)", s.Do("inspect Player"));
            // The tile the rider left behind was moved ahead of it.
            Assert.NotEqual(tile, s.Do("inspect Game/EnvironmentManager/ProceduralGround/Tile(Clone)"));
            Assert.Equal(0, s.Exceptions);
        }
    }

    [Fact]
    public void ArrowsTurnTheRiderAndOneTouchClicksFlipIt()
    {
        using (Session s = new Session())
        {
            // Before the run the arrows don't turn the rider.
            s.Type("wait 1.2\nhold LeftArrow 0.3\nkey Return\nwait 0.5");
            Assert.Contains("rotation=(0.0, 315.0, 0.0)", s.Do("inspect Player"));
            s.Do("hold LeftArrow 0.5");
            Assert.Contains("rotation=(-0.0, 177.5, -0.0)", s.Do("inspect Player"));
        }
        using (Session s = new Session())
        {
            s.Type("wait 1\ntap Canvas/start_screen/settings_button\ntap Canvas/settings/container/controls_zaltaNoToggle\ntap Canvas/settings/back_button\nkey Return\nwait 1");
            Assert.Contains("rotation=(-0.0, 44.6, 0.0)", s.Do("inspect Player"));
            Assert.Contains("sound: hoverboardMove", s.Do("click 360 900"));
            s.Do("wait 1");
            Assert.Contains("rotation=(-0.0, 315.4, 0.0)", s.Do("inspect Player"));
            s.Type("touch begin 360 900\ntouch end 360 900\nwait 1");
            Assert.Contains("rotation=(-0.0, 44.6, 0.0)", s.Do("inspect Player"));
        }
    }

    [Fact]
    public void CoinsAreCountedFillTheBarAndStaySaved()
    {
        string data = Session.NewDataFolder();
        using (Session s = new Session(data: data))
        {
            // The first sessions lay five coins on the rider's way.
            s.Do("wait 1.2");
            string log = s.Do("key Return") + s.Do("wait 2");
            Assert.Equal(5, Count(log, "sound: coin"));
            Assert.Contains("coin_text: 5\n", s.Screen());
            Assert.Contains("coinCounter = 5\n", s.Do("inspect EnvironmentManager"));
        }
        using (Session s = new Session(data: data))
        {
            s.Do("wait 1");
            Assert.Contains("coin_text: 5\n", s.Screen());
        }
    }

    [Fact]
    public void HitsCostLivesAChestsHeartRestoresTwoAndTheLastLifeEndsTheRun()
    {
        using (Session s = new Session())
        {
            string log = s.Type("wait 1.5\nkey Return\nwait 8");
            Assert.Contains("sound: hoverboardCrash\nparticle: blueSpark\n", log);
            Assert.Contains("lifes = 1\n", s.Do("inspect Player"));
            Assert.Contains("Lifebar/heart_2", s.Screen());
            // The lost life's heart blinks, then goes; the launchers break 2 + 10 seconds into the run.
            s.Do("wait 2.5");
            Assert.DoesNotContain("Lifebar/heart_2", s.Screen());
            log = s.Do("wait 2");
            Assert.Contains("sound: missileReloading0\n", log);
            Assert.DoesNotContain("missileLaunch", log);

            // The power-up's gun bursts a chest ahead; its heart, ridden through, gives the life back.
            log = s.Type("key Space\nwait 0.1\nhold RightArrow 0.13\nwait 0.05\nhold RightArrow 0.07\nwait 1.05\nhold LeftArrow 0.03\nwait 1.7");
            Assert.Contains("particle: chest\n", log);
            Assert.Contains("particle: heartSpark\n", log);
            Assert.Contains("lifes = 2\n", s.Do("inspect Player"));
            Assert.Contains("Lifebar/heart_2", s.Screen());
            // In the first session the power-up leaves the score at one a second.
            int score = Score(s);
            s.Do("wait 4");
            Assert.Equal(score + 4, Score(s));

            // A rocket takes one life; an obstacle on the last one throws the rider off, no explosion.
            log = s.Do("wait 22");
            Assert.Equal(2, Count(log, "sound: hoverboardCrash"));
            Assert.Contains("sound: hoverboardCrash\nparticle: blueSpark\nsound: endTheme\n", log);
            Assert.DoesNotContain("gore", log);
            Assert.Contains("dead = True", s.Do("inspect Player"));
            s.Do("wait 1.5");
            Assert.Contains("retry/title_text: RETRY?", s.Screen());
            Assert.Equal(0, s.Exceptions);
        }
    }

    [Fact]
    public void RidingCloseByAHouseCostsNoLifeAndTheCameraSettlesAfterTheFall()
    {
        using (Session s = new Session())
        {
            // The README's session: the rider's side passes 0.2 units from a house's wall (x -67.0).
            s.Type("wait 6\ntap Canvas/start_screen/play_button\nwait 3\nhold LeftArrow 0.5\nwait 3.3");
            string player = s.Do("inspect Player");
            Assert.Contains("position=(-67.8, 0.0, -39.2)", player);
            Assert.Contains("lifes = 2\n", player);
            // The fall on the last life shakes the camera; it settles back over the rider.
            s.Do("wait 9");
            dynamic rider = s.Get("Game", "Player");
            Assert.True(rider.dead);
            Assert.Equal((rider.transform.position - rider.camOffset).ToString(), ((dynamic)s.Get("Game", "Camera")).camPosition.ToString());
        }
    }

    /// <summary>The countdown lights of the launcher in view, e.g. "110".</summary>
    static string Lights(Session s)
    {
        foreach (dynamic launcher in ((dynamic)s.Get("Game", "Environment")).launchers)
            if (launcher.m_isVisible && launcher.gameObject.activeInHierarchy)
            {
                string lights = "";
                foreach (dynamic light in launcher.barrel.indicators) lights += light.activeSelf ? "1" : "0";
                return lights;
            }
        return null;
    }

    [Fact]
    public void LaunchersCountDownAndFireHomingRocketsThatCostALifeOrKill()
    {
        using (Session s = new Session(seed: 9))
        {
            // The launchers start on a two-second break.
            Assert.DoesNotContain("missileLaunch", s.Type("wait 1.5\nkey Return\nwait 2"));
            s.Do("wait 1.5");
            string lights = Lights(s);
            for (int i = 0; i < 3; i++)
            {
                s.Do("wait 0.25");
                lights += " " + Lights(s);
            }
            Assert.Equal("000 100 110 111", lights);
            Assert.Contains("sound: missileLaunch\nparticle: fire\n", s.Do("wait 0.25"));

            string log = s.Do("wait 2.5");
            Assert.Contains("sound: hoverboardCrash\nparticle: blueSpark\nsound: missileHitTarget\nparticle: explosion\n", log);
            Assert.Contains("lifes = 1\n", s.Do("inspect Player"));
            // On the last life a rocket blows the rider up.
            Assert.Contains("sound: endTheme\nsound: missileHitTarget\nparticle: explosion\nparticle: gore\n", s.Do("wait 2.5"));
            // A rocket that hits a house explodes and leaves smoke.
            Assert.Contains("sound: missileHitObs\nparticle: Smoke(Clone)\n", s.Do("wait 4.5"));
            Assert.Equal(0, s.Exceptions);
        }
    }

    /// <summary>Circles left for 4.1 s, then on with short taps while the bombs fall.</summary>
    static string CircleUnderBombs(Session s)
    {
        string log = s.Type("wait 1.5\nkey Return\nhold LeftArrow 4.1");
        for (int i = 0; i < 10; i++) log += s.Do("hold LeftArrow 0.1");
        return log + s.Do("wait 1");
    }

    [Fact]
    public void CirclingOrLingeringAtTheStartBringsBombsThatKillWithinTheirRadius()
    {
        using (Session s = new Session())
        {
            // Over 3.2 s circling one way drops a bomb, and two more before 4 s; the first lands too
            // far and leaves smoke, the second goes off by the rider.
            string log = CircleUnderBombs(s);
            Assert.Equal(3, Count(log, "sound: bombDrop"));
            Assert.Matches("sound: bombExp\nparticle: Smoke\\(Clone\\)\n(.*\n)*sound: endTheme\nsound: missileHitTarget\n(.*\n)*particle: gore\n", log);
        }
        using (Session s = new Session())
        {
            // Full circles with a straight stretch between do not count as circling, but ten seconds
            // in the empty start area do.
            s.Type("wait 1.5\nkey Return");
            string log = "";
            for (int i = 0; i < 9; i++)
            {
                if (i == 6) Assert.DoesNotContain("bomb", log);
                log += s.Type("hold LeftArrow 1.3\nwait 0.2");
            }
            Assert.Equal(3, Count(log, "sound: bombDrop"));
            Assert.Contains("particle: bombExplosion\nsound: endTheme\nsound: missileHitTarget\n", log);
        }
    }

    [Fact]
    public void APowerUpArmsTheRiderUntilItRunsOutAndScoresTwiceAsFastAfterTheFirstSession()
    {
        string data = Session.NewDataFolder();
        using (Session s = new Session(data: data))
            Assert.Contains("particle: gore", CircleUnderBombs(s));
        using (Session s = new Session(data: data))
        {
            // Space spawns the power-ups ahead; riding through one arms it.
            Assert.Contains("sound: powerUpStart\n", s.Type("wait 1.5\nkey Return\nwait 0.5\nkey Space\nhold RightArrow 0.08\nwait 1.5"));
            Assert.Contains("superPower_frame [image", s.Screen());
            Assert.Contains("Player/Shield active=True", s.Do("inspect Shield"));
            int score = Score(s);
            string log = s.Do("wait 4");
            Assert.Equal(score + 8, Score(s));
            Assert.Contains("particle: spark\n", log);
            Assert.Matches("orthographicSize = (27\\.9|28)", s.Do("inspect Main Camera"));

            // It flickers off; the theme's music again and the launchers' break.
            Assert.Contains("sound: powerUpEnd\nsound: DESERT music\nsound: missileReloading0\n", s.Do("wait 6"));
            Assert.DoesNotContain("superPower_frame", s.Screen());
            Assert.Contains("Player/Shield active=False", s.Do("inspect Shield"));
            Assert.Equal(0, s.Exceptions);
        }
    }
}
