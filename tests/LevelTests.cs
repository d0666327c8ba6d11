/// <summary>
/// Playing a level, through the host, with a save whose tutorial is done.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// Mouse shots at a screen point, each after the cool-down.
    /// </summary>
    public static string[] Shots(int count, string point)
    {
        // Each shot becomes a mouse command at the point followed by a 0.6 s wait. For example,
        // Shots(2, "944 594") yields four commands: mouse, wait 0.6, mouse, wait 0.6.
        return Enumerable.Range(0, count).SelectMany(_ => new[] { "mouse " + point, "wait 0.6" }).ToArray();
    }

    /// <summary>
    /// Level 1 from the menu: up to z 9, then 2001 (3 shots) and 1002 (4 shots, with a reload between).
    /// </summary>
    static readonly string[] WinLevel1 = new[] { "click playBt", "wait 1", "key W 3" }
        .Concat(Shots(3, "640 594")).Concat(Shots(2, "944 594")).Append("wait 2").Concat(Shots(2, "944 594")).Append("wait 1").ToArray();

    /// <summary>
    /// Counts the lines whose trimmed text starts with the prefix, so "pip" also counts every
    /// "pip(Clone)" line. Callers subtract, or pass a longer prefix, when they need only one kind.
    /// </summary>
    static int Count(string screen, string start)
    {
        return screen.Split('\n').Count(l => l.Trim().StartsWith(start));
    }

    [Fact]
    public void LoadingShowsTheSkinThenTheLevelStartsWithItsTanksBarsAndTask()
    {
        // The level-3 save of model 1 sets both the loading sprite and the player's hp: 120, where
        // level 1 saves in the other tests give 100.
        string[] s = HostRun.Screens(HostRun.Run(HostRun.PlayedSave(("tankLevelDicKey", "{\"1\":3}")), "click playBt", "show", "wait 1", "show"));
        Assert.Equal("tankIcon: sprite TankSkin/tank_1_lv1_skin3", HostRun.Line(s[0], "tankIcon"));
        Assert.Contains("tank 10000 hp 120/120 at (0.00, 0.00, 0.00)", s[1]);
        Assert.Contains("tank 2001 hp 30/30 at (0.00, 0.00, 15.00)", s[1]);
        Assert.Contains("tank 1002 hp 40/40 at (6.00, 0.00, 15.00)", s[1]);
        Assert.Contains("tank 3001 hp 40/40 at (-6.00, 0.00, 15.00)", s[1]);
        // There is one bar per enemy tank; the count falls to 2 once 2001 dies in the shot test.
        Assert.Equal(3, Count(s[1], "hpSlider"));
        // All pips minus the spent-looking clones leaves five full pips, the clip that the shot
        // test empties.
        Assert.Equal(5, Count(s[1], "pip") - Count(s[1], "pip(Clone): sprite UI/弹匣空"));
        Assert.Equal("taskTxt: \"击杀一定数量坦克\"", HostRun.Line(s[1], "taskTxt"));
        Assert.Equal("taskNumTxt: \"0/2\"", HostRun.Line(s[1], "taskNumTxt"));
    }

    [Fact]
    public void KeysAndJoystickMoveTheTankAndTheCameraFollows()
    {
        // At 3 units per second of key hold, W 1 lands at z 3 and D 1 at x 3. The screen position
        // staying near (64x, 29x) both times shows the camera moving with the tank.
        string[] s = HostRun.Screens(HostRun.Run(HostRun.PlayedSave(), "click playBt", "wait 1", "key W 1", "show", "key D 1", "show", "hold move 1 0 60", "show"));
        Assert.Matches(@"tank 10000 hp 100/100 at \(0\.00, 0\.00, 3\.00\) screen \(64\d, 29\d\)", s[0]);
        Assert.Matches(@"tank 10000 hp 100/100 at \(3\.00, 0\.00, 3\.00\) screen \(64\d, 29\d\)", s[1]);
        Assert.Contains("tank 10000 hp 100/100 at (3.00, 0.00, 6.", s[2]);
    }

    [Fact]
    public void ShotsUseAmmoHurtAndKillAndAnEmptyClipDoesNothing()
    {
        // One fire press and then 0.6 s, longer than the 0.5 s cool-down, so each pair gives
        // exactly one shot.
        string[] fire = { "hold fire 0.1", "wait 0.6" };
        // W 3 brings the tank to z 9 and shot 1 is caught in flight. Shots 2 and 3 finish 2001's
        // 30 hp at 10 per hit, shots 4 and 5 use up the five-round clip, and the last press finds
        // it empty.
        string[] s = HostRun.Screens(HostRun.Run(HostRun.PlayedSave(), new[] { "click playBt", "wait 1", "key W 3", "hold fire 0.1", "wait 0.1", "show", "wait 0.5" }
            .Concat(fire).Concat(fire).Append("show").Concat(fire).Concat(fire).Concat(new[] { "wait 0.5", "hold fire 0.1", "show" }).ToArray()));
        Assert.Contains("object bulletPaodan", s[0]);
        Assert.Contains("object fx_tank1_paota_fire", s[0]);
        Assert.Equal(1, Count(s[0], "pip(Clone): sprite UI/弹匣空"));
        Assert.DoesNotContain("tank 2001", s[1]);
        Assert.Contains("object tank_die at (0.00, 0.00, 15.00)", s[1]);
        Assert.Equal("taskNumTxt: \"1/2\"", HostRun.Line(s[1], "taskNumTxt"));
        Assert.Equal(2, Count(s[1], "hpSlider"));
        // Five spent pips in all: the original pip plus four clones.
        Assert.Equal(1, Count(s[2], "pip: sprite UI/弹匣空"));
        Assert.Equal(4, Count(s[2], "pip(Clone): sprite UI/弹匣空"));
        // No bullet after the sixth press shows that an empty clip fires nothing.
        Assert.DoesNotContain("object bulletPaodan", s[2]);

        // A decimal comma locale reads the data's 0.5 s cool-down as 0.5 too, so three shots 0.6 s apart kill 2001.
        string german = HostRun.Screens(HostRun.RunIn("de_DE.UTF-8", HostRun.PlayedSave(), new[] { "click playBt", "wait 1", "key W 3" }.Concat(Shots(3, "640 594")).Append("show").ToArray()))[0];
        // 640 594 is the point WinLevel1 uses for 2001, so this passes only if all three shots
        // fire.
        Assert.DoesNotContain("tank 2001", german);
    }

    [Fact]
    public void TheTurretTurnsToTheNearestTankWithinFive()
    {
        // W 4 and D 0.5 put the tank at (1.5, 0, 12). 2001 at (0, 15) is about 3.35 away, 1002 at
        // (6, 15) about 5.41 and 3001 at (-6, 15) about 8.08, so only 2001 is within five and
        // takes the single shot.
        string s = HostRun.Screens(HostRun.Run(HostRun.PlayedSave(), "click playBt", "wait 1", "key W 4", "key D 0.5", "wait 0.6", "hold fire 0.1", "wait 1", "show"))[0];
        Assert.Contains("tank 10000 hp 100/100 at (1.50, 0.00, 12.00)", s);
        Assert.Contains("tank 2001 hp 20/30", s);
    }

    [Fact]
    public void AWallBreaksAfterThreeHitsAndGrassFades()
    {
        // Two shots at the wall, a screen, a third shot, then 2.6 s and 1.5 s of driving forward,
        // first into the grass and then out of it.
        string[] s = HostRun.Screens(HostRun.Run(HostRun.PlayedSave(), new[] { "click playBt", "wait 1" }.Concat(Shots(2, "484 549")).Append("show")
            .Concat(Shots(1, "484 549")).Concat(new[] { "key W 2.6", "show", "key W 1.5", "show" }).ToArray()));
        // The wall still stands after two hits.
        Assert.Contains("wall wall", s[0]);
        Assert.DoesNotContain("wall wall", s[1]);
        // The grass the tank has driven into fades to half alpha, while the boss patch stays
        // opaque.
        Assert.Contains("grass grassPatch alpha 0.5", s[1]);
        Assert.Contains("grass grassPatch alpha 1.0", s[2]);
        Assert.Contains("grass bossGrassPatch alpha 1.0", s[1]);
    }

    [Fact]
    public void AWinShowsTheResultSavesItAndNextLoadsTheNextLevel()
    {
        string save = HostRun.PlayedSave();
        // s[0] is the result page after WinLevel1, and s[1] is level 2 after nextBt.
        string[] s = HostRun.Screens(HostRun.Run(save, WinLevel1.Concat(new[] { "show", "click nextBt", "wait 1", "show" }).ToArray()));
        Assert.Equal("coinTxt: \"10\"", HostRun.Line(s[0], "coinTxt"));
        Assert.Equal("killNumTxt: \"2\"", HostRun.Line(s[0], "killNumTxt"));
        Assert.Equal("timeTxt: \"00:10\"", HostRun.Line(s[0], "timeTxt"));
        Assert.Equal(3, Count(s[0], "fill: sprite UI/star"));
        Assert.Equal("cardIcon: sprite card/card1", HostRun.Line(s[0], "cardIcon"));
        Assert.Equal("cardTxt: \"1\"", HostRun.Line(s[0], "cardTxt"));
        // The win is written to the save: coins, a three-star record for level 1, one card 1, and
        // level 1 as the highest passed.
        Assert.Equal("10", HostRun.Saved(save, "coinCountKey"));
        Assert.Equal("{\"1\":3}", HostRun.Saved(save, "startOfLevelDicKey"));
        Assert.Equal("{\"1\":1}", HostRun.Saved(save, "numOfCardDicKey"));
        Assert.Equal("1", HostRun.Saved(save, "maxPasstLevelKey"));
        Assert.Equal("taskTxt: \"击指定目标\"", HostRun.Line(s[1], "taskTxt"));
        // Level 2's task names a target tank by its ID instead of a kill count.
        Assert.Equal("taskNumTxt: \"2001\"", HostRun.Line(s[1], "taskNumTxt"));
    }

    [Fact]
    public void ReplayRestartsInPlaceAndBackReturnsToTheMenu()
    {
        // Replaying from the result page restores every tank and the task counter without passing
        // through the menu.
        string[] s = HostRun.Screens(HostRun.Run(HostRun.PlayedSave(), WinLevel1.Concat(new[] { "click replayBt", "wait 0.5", "show" }).ToArray()));
        Assert.Null(HostRun.Line(s[0], "coinTxt"));
        Assert.Contains("tank 2001 hp 30/30 at (0.00, 0.00, 15.00)", s[0]);
        Assert.Contains("tank 10000 hp 100/100 at (0.00, 0.00, 0.00)", s[0]);
        Assert.Equal("taskNumTxt: \"0/2\"", HostRun.Line(s[0], "taskNumTxt"));

        // A second run leaves by backBt, and the menu's coin count shows the 10 coins just won.
        s = HostRun.Screens(HostRun.Run(HostRun.PlayedSave(), WinLevel1.Concat(new[] { "click backBt", "wait 1", "show" }).ToArray()));
        Assert.Equal("coinCountTxt: \"10\"", HostRun.Line(s[0], "coinCountTxt"));
    }

    [Fact]
    public void ASlowWinGetsFewerStarsAndAReplayKeepsTheBest()
    {
        // The save already records three stars for level 1, so the test can check that a slower
        // win does not lower it.
        string save = HostRun.PlayedSave(("startOfLevelDicKey", "{\"1\":3}"));
        // Take(2) keeps "click playBt" and "wait 1", then idles 25 s before the rest. The 00:10 of
        // the normal win becomes 00:35 and earns two stars.
        string[] s = HostRun.Screens(HostRun.Run(save, WinLevel1.Take(2).Append("wait 25").Concat(WinLevel1.Skip(2)).Append("show").ToArray()));
        Assert.Equal("timeTxt: \"00:35\"", HostRun.Line(s[0], "timeTxt"));
        Assert.Equal(2, Count(s[0], "fill: sprite UI/star"));
        Assert.Equal("{\"1\":3}", HostRun.Saved(save, "startOfLevelDicKey"));
    }

    [Fact]
    public void OnlyTheListedTargetsCountForAKillGroupTask()
    {
        // maxPasstLevelKey 1 makes playBt start level 2, whose target is 2001. Four shots kill
        // 1002, which is not the target. One shot, a 2 s wait to reload the five-round clip, and
        // two more shots give 2001 three hits.
        string[] s = HostRun.Screens(HostRun.Run(HostRun.PlayedSave(("maxPasstLevelKey", "1")), new[] { "click playBt", "wait 1", "key W 3" }
            .Concat(Shots(4, "944 594")).Append("wait 1").Append("show").Concat(Shots(1, "640 594")).Append("wait 2").Concat(Shots(2, "640 594"))
            .Append("wait 1").Append("show").ToArray()));
        Assert.DoesNotContain("tank 1002", s[0]);
        // Killing 1002 leaves the target task's slider empty and ends nothing.
        Assert.Equal("taskSlider: fill 0.00", HostRun.Line(s[0], "taskSlider"));
        Assert.Null(HostRun.Line(s[0], "resultTxt"));
        Assert.Equal("resultTxt: \"挑战成功\"", HostRun.Line(s[1], "resultTxt"));
        // Both kills still count in the result's kill total.
        Assert.Equal("killNumTxt: \"2\"", HostRun.Line(s[1], "killNumTxt"));
    }

    [Fact]
    public void RunningOutOfTimeFailsAndRestartPutsEverythingBack()
    {
        // maxPasstLevelKey 2 starts level 3, which has a timed task.
        string save = HostRun.PlayedSave(("maxPasstLevelKey", "2"));
        // One shot lands on 2001, then 28 s of waiting runs the clock out.
        string[] s = HostRun.Screens(HostRun.Run(save, "click playBt", "wait 1", "show", "key W 3", "mouse 640 594", "wait 28", "show",
            "click restarGameBt", "wait 1", "show"));
        // The timer counts down: right after loading it already reads 0:29.
        Assert.Equal("timing: \"0:29\"", HostRun.Line(s[0], "timing"));
        Assert.Equal("resultTxt: \"挑战失败\"", HostRun.Line(s[1], "resultTxt"));
        Assert.Contains("tank 2001 hp 20/30", s[1]);
        // Restarting clears the failure page and puts back 2001's hp, the player's position and a
        // full clip.
        Assert.Null(HostRun.Line(s[2], "resultTxt"));
        Assert.Equal("timing: \"0:28\"", HostRun.Line(s[2], "timing"));
        Assert.Contains("tank 2001 hp 30/30", s[2]);
        Assert.Contains("tank 10000 hp 100/100 at (0.00, 0.00, 0.00)", s[2]);
        Assert.Equal(0, Count(s[2], "pip(Clone): sprite UI/弹匣空"));

        // A 32 s wait outlasts the limit with no other input, so each run reaches the fail page
        // and tests one of its exits.
        s = HostRun.Screens(HostRun.Run(save, "click playBt", "wait 32", "click gotoMainUiBt", "wait 1", "show"));
        Assert.NotNull(HostRun.Line(s[0], "playBt"));
        s = HostRun.Screens(HostRun.Run(save, "click playBt", "wait 32", "click upgradeTankBt", "wait 1", "show"));
        Assert.NotNull(HostRun.Line(s[0], "upgradeBt"));
        Assert.Null(HostRun.Line(s[0], "playBt"));
    }

    [Fact]
    public void PauseStopsTimeAndControlsUntilContinue()
    {
        string save = HostRun.PlayedSave(("maxPasstLevelKey", "2"));
        // The steps are: pause, then 3 s and a joystick hold while paused; settings opened and
        // closed from the pause panel; continue and move; restart from pause; home from pause.
        // There is one screen after each step.
        string[] s = HostRun.Screens(HostRun.Run(save, "click playBt", "wait 1", "click pauseBt", "show", "wait 3", "hold move 1 0 60", "show",
            "click settingBt", "click backBt", "show", "click continueBt", "hold move 1 0 60", "show", "click pauseBt", "click restartBt", "wait 1", "show",
            "click pauseBt", "click goHomeBt", "wait 1", "show"));
        Assert.NotNull(HostRun.Line(s[0], "continueBt"));
        // Equal timers and an unmoved tank in s[0] and s[1] show that time and input have no
        // effect while paused.
        Assert.Equal(HostRun.Line(s[0], "timing"), HostRun.Line(s[1], "timing"));
        Assert.Contains("tank 10000 hp 100/100 at (0.00, 0.00, 0.00)", s[1]);
        Assert.NotNull(HostRun.Line(s[2], "continueBt"));
        // Closing settings returns to the still-open pause panel, not to the game.
        Assert.Null(HostRun.Line(s[2], "qualityText"));
        Assert.Null(HostRun.Line(s[3], "continueBt"));
        Assert.NotEqual(HostRun.Line(s[0], "timing"), HostRun.Line(s[3], "timing"));
        // After continue, the same joystick hold does move the tank.
        Assert.Contains("tank 10000 hp 100/100 at (0.00, 0.00, 3.", s[3]);
        Assert.Contains("tank 10000 hp 100/100 at (0.00, 0.00, 0.00)", s[4]);
        Assert.Null(HostRun.Line(s[4], "continueBt"));
        Assert.NotNull(HostRun.Line(s[5], "playBt"));
    }

    [Fact]
    public void WinningTheLastLevelShowsThePassAllPage()
    {
        // maxPasstLevelKey 15 starts the last level, where four shots at 336 594 win it.
        string[] s = HostRun.Screens(HostRun.Run(HostRun.PlayedSave(("maxPasstLevelKey", "15")),
            new[] { "click playBt", "wait 1", "key W 3" }.Concat(Shots(4, "336 594")).Concat(new[] { "wait 1", "show", "click goHomeBt", "wait 1", "show" }).ToArray()));
        Assert.Equal("resultTxt: \"恭喜通关\"", HostRun.Line(s[0], "resultTxt"));
        Assert.NotNull(HostRun.Line(s[1], "playBt"));
    }
}
