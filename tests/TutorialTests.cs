/// <summary>
/// The tutorial on a first play, and the skill joystick.
/// </summary>
public class TutorialTests
{
    /// <summary>
    /// Returns the tutorial's prompt line, or null when no tip is shown.
    /// </summary>
    static string Tip(string screen)
    {
        return HostRun.Line(screen, "tipTxt");
    }

    [Fact]
    public void TutorialLeadsStepByStepAndIsNotShownAgain()
    {
        string save = HostRun.NewSave();
        // An empty save starts the tutorial. Each W 1.4 covers about 4.2 units, reaching z 4, then
        // z 8, then the attack point. After one shot at the 10 hp 2001, D 2 takes the tank to x 6,
        // and two shots of 10 meet 1002's 15 hp.
        string[] s = HostRun.Screens(HostRun.Run(save, "click playBt", "wait 1", "show", "key W 1.4", "show", "key W 1.4", "show", "key W 1.4", "show",
            "wait 0.5", "hold fire 0.1", "wait 1", "show", "key D 2", "show", "hold fire 0.1", "wait 0.6", "hold fire 0.1", "wait 1", "show"));
        Assert.Equal("tipTxt: \"移动到指定目标点\"", Tip(s[0]));
        // Enemies appear only at the attack step.
        Assert.DoesNotContain("tank 2001", s[0]);
        Assert.Contains("object guidanceTraget at (0.00, 0.00, 4.00)", s[0]);
        Assert.Contains("object guidanceCirclePool at (0.00, 0.00, 1.00)", s[0]);
        Assert.Equal("tipTxt: \"移动到草丛中目标点\"", Tip(s[1]));
        Assert.Contains("object guidanceTraget at (0.00, 0.00, 8.00)", s[1]);
        Assert.Equal("tipTxt: \"移动到指定目标点去攻击敌人\"", Tip(s[2]));
        Assert.Equal("tipTxt: \"杀死敌人\"", Tip(s[3]));
        Assert.Contains("tank 2001 hp 10/10 at (0.00, 0.00, 15.00)", s[3]);
        Assert.DoesNotContain("tank 1002", s[3]);
        Assert.Contains("object guidanceTraget at (6.00, 0.00, 12.00)", s[4]);
        Assert.Equal("tipTxt: \"用技能杀死敌人\"", Tip(s[5]));
        Assert.Contains("tank 1002 hp 15/15 at (6.00, 0.00, 15.00)", s[5]);
        Assert.Equal("tipTxt: \"新手引导结束\"", Tip(s[6]));
        // Finishing the tutorial saves it as done. The next play on the same save shows no tip and
        // a 30 hp 2001.
        Assert.Equal("false", HostRun.Saved(save, "isGuidanceKey"));

        string next = HostRun.Screens(HostRun.Run(save, "click playBt", "wait 1", "show"))[0];
        Assert.Null(Tip(next));
        Assert.Contains("tank 2001 hp 30/30", next);
    }

    [Fact]
    public void TheSpreadSkillAimsWithTheDragFiresRoundsAndEmptiesTheEnergy()
    {
        // The steps are: aim left with a -50 drag and fire (s[0], s[1]); press again once the
        // energy is spent (s[2]); restart and press (s[3]); switch to left hand from pause (s[4]);
        // restart, drag 60 to the right (s[5]) and fire (s[6]).
        string[] s = HostRun.Screens(HostRun.Run(HostRun.PlayedSave(), "click playBt", "wait 1", "key W 3", "press btShow", "drag btShow -50 50", "show",
            "release btShow", "wait 0.15", "show", "wait 1.5", "press btShow", "show", "release btShow", "click pauseBt", "click restartBt", "wait 1",
            "press btShow", "show", "release btShow", "click pauseBt", "click settingBt", "click operateLeftBt", "click backBt", "show",
            "click restartBt", "wait 1", "press btShow", "drag btShow 60 0", "show", "release btShow", "wait 0.15", "show"));
        Assert.Contains("object shanxing", s[0]);
        Assert.Equal("zone: sprite skill/zone", HostRun.Line(s[0], "zone"));
        Assert.Equal("btMove: sprite skill/knob", HostRun.Line(s[0], "btMove"));
        Assert.Equal("sliderCirlcle: fill 0.33", HostRun.Line(s[1], "sliderCirlcle"));
        // There is no Trim here, so only object lines printed without indentation count.
        string[] bullets = s[1].Split('\n').Where(l => l.StartsWith("object bulletPaodan")).ToArray();
        Assert.Equal(10, bullets.Length);
        // The -50 drag sends all ten rounds to negative x.
        Assert.All(bullets, b => Assert.StartsWith("object bulletPaodan at (-", b));
        Assert.Equal("sliderCirlcle: fill 0.00", HostRun.Line(s[2], "sliderCirlcle"));
        // With no energy, a press shows the shadow and no aiming zone.
        Assert.Equal("btShadow", HostRun.Line(s[2], "btShadow"));
        Assert.Null(HostRun.Line(s[2], "zone"));
        Assert.Equal("zone: sprite skill/zone", HostRun.Line(s[3], "zone"));
        // Right hand puts the button at x 1024, which is 1280 - 256 on a screen centred at 640.
        Assert.Contains("btShow: sprite skill/弹幕扫射 at (1024, 467)", s[3]);
        // Left hand, switched during the level, then read back on the restart: the knob follows the finger from the left centre.
        Assert.Contains("btShow: sprite skill/弹幕扫射 at (256, 467)", s[4]);
        Assert.Contains("zone: sprite skill/zone at (256, 467)", s[5]);
        // After the 60 0 drag, the knob sits 60 right of the zone centre: 256 + 60 = 316.
        Assert.Contains("btMove: sprite skill/knob at (316, 467)", s[5]);
        bullets = s[6].Split('\n').Where(l => l.StartsWith("object bulletPaodan")).ToArray();
        Assert.Equal(10, bullets.Length);
        // Dragging right keeps every round off negative x.
        Assert.All(bullets, b => Assert.DoesNotContain("at (-", b));
    }

    [Fact]
    public void ModelTwoFiresBurstsAndPointShotsOfGrowingAttack()
    {
        // Model 2 (skin 2101) is current, with both of its skills at level 1.
        string save = HostRun.PlayedSave(("ownerTankSkinLisKey", "[1103,2101]"), ("skillLevelKey", "{\"SanShe\":1,\"PointShooting\":1}"),
            ("currentTankSkinIDKey", "2101"), ("tankLevelDicKey", "{\"1\":1,\"2\":1}"));
        // W 3, then D 2 and W 1, put the tank at (6, 0, 12), 3 units short of 1002 at (6, 15),
        // before the skill is pressed and released.
        string[] s = HostRun.Screens(HostRun.Run(save, "click playBt", "wait 1", "show", "key W 3", "hold fire 0.1", "wait 0.25", "show", "key D 2", "key W 1",
            "wait 1", "press btShow", "release btShow", "wait 1", "show"));
        Assert.Equal("btShow: sprite skill/定点打击", HostRun.Line(s[0], "btShow"));
        // Model 2 at level 1 already has 120 hp, against model 1's 100.
        Assert.Contains("tank 10000 hp 120/120", s[0]);
        // One press of fire gives a burst of three rounds.
        Assert.Equal(3, s[1].Split('\n').Count(l => l.StartsWith("object bulletshexian")));
        Assert.Contains("object fx_tank2_paota_fire", s[1]);
        // The point skill takes 36.4 off 1002's 40 hp.
        Assert.Contains("tank 1002 hp 3.6/40", s[2]);
    }
}
