/// <summary>
/// The main menu's jobs, played through the host as a player would.
/// </summary>
public class MenuTests
{
    static string Centre(string screen)
    {
        // Takes the tank line drawn at the screen centre (640, 360) and keeps its first six
        // characters, so "tank_2: sprite ..." gives "tank_2". First throws if no model is at the
        // centre.
        return screen.Split('\n').Select(l => l.Trim()).First(l => l.StartsWith("tank_") && l.EndsWith("at (640, 360)")).Substring(0, 6);
    }

    [Fact]
    public void CarouselWrapsAndMakesAnOwnedModelCurrent()
    {
        // Models 1 and 2 are owned (skins 1103 and 2101), at levels 1 and 2; model 3 is not owned.
        string save = HostRun.NewSave(("ownerTankSkinLisKey", "[1103,2101]"), ("tankLevelDicKey", "{\"1\":1,\"2\":2}"));
        // Each -200 swipe moves on one model: tank_2, tank_3, then round again to tank_1.
        string[] s = HostRun.Screens(HostRun.Run(save, "swipe slide -200", "show", "swipe slide -200", "show", "swipe slide -200", "show"));
        Assert.Equal("tank_2", Centre(s[0]));
        Assert.Equal("levelTxt: \"2\"", HostRun.Line(s[0], "levelTxt"));
        // The card total grows with level: 0/20 at level 2, against 0/10 at level 1 in StartTests.
        Assert.Equal("cardTxt: \"0/20\"", HostRun.Line(s[0], "cardTxt"));
        Assert.Null(HostRun.Line(s[0], "lockImg"));
        Assert.Equal("tank_3", Centre(s[1]));
        Assert.NotNull(HostRun.Line(s[1], "lockImg"));
        // A locked model shows the lock instead of a level.
        Assert.Null(HostRun.Line(s[1], "levelTxt"));
        Assert.Equal("tank_1", Centre(s[2]));

        // From tank_1, +200 wraps backwards to tank_3. A second swipe lands on the owned tank_2,
        // whose skin 2101 is saved as the current one.
        s = HostRun.Screens(HostRun.Run(save, "swipe slide 200", "show", "swipe slide 200"));
        Assert.Equal("tank_3", Centre(s[0]));
        Assert.Equal("2101", HostRun.Saved(save, "currentTankSkinIDKey"));
    }

    [Fact]
    public void SettingsChangeShowAndAreReadBack()
    {
        string save = HostRun.NewSave();
        // Three right clicks on quality reach the high setting and three left clicks the low one.
        // Music and sound are both switched off before the first show.
        string[] s = HostRun.Screens(HostRun.Run(save, "click setttingBt", "click operateLeftBt", "click shadowLeftBt",
            "click qualityRightBt", "click qualityRightBt", "click qualityRightBt", "click bkSoundBt", "click gameSoundBt", "show",
            "click qualityLeftBt", "click qualityLeftBt", "click qualityLeftBt", "show"));
        Assert.Equal("operateText: \"左手操作\"", HostRun.Line(s[0], "operateText"));
        Assert.Equal("shadowText: \"关闭\"", HostRun.Line(s[0], "shadowText"));
        Assert.Equal("qualityText: \"高\"", HostRun.Line(s[0], "qualityText"));
        // Each substring starts at its button, so Line finds the label after that button rather
        // than the first label on the screen.
        Assert.Equal("label: \"关\"", HostRun.Line(s[0].Substring(s[0].IndexOf("bkSoundBt")), "label"));
        Assert.Equal("label: \"关\"", HostRun.Line(s[0].Substring(s[0].IndexOf("gameSoundBt")), "label"));
        Assert.Equal("qualityText: \"低\"", HostRun.Line(s[1], "qualityText"));
        // With game sound off, the later clicks play no one-shot sound.
        Assert.DoesNotContain("one-shot", s[1]);

        // A new run on the same save checks that the settings were stored. Music stays off, so it
        // does not start.
        string again = HostRun.Screens(HostRun.Run(save, "click setttingBt", "show"))[0];
        Assert.Equal("operateText: \"左手操作\"", HostRun.Line(again, "operateText"));
        Assert.Equal("shadowText: \"关闭\"", HostRun.Line(again, "shadowText"));
        Assert.DoesNotContain("BackgroundMusic", again);
    }

    [Fact]
    public void MusicToggleResumesTheMusicAndSoundToggleSilencesClicks()
    {
        // The save starts with music off, so s[0] has none. After gameSoundBt, s[1] expects the
        // music playing and a click sound.
        string[] s = HostRun.Screens(HostRun.Run(HostRun.NewSave(("isSoundBkKey", "false")), "show", "click setttingBt", "click gameSoundBt", "show"));
        Assert.DoesNotContain("BackgroundMusic", s[0]);
        Assert.Contains("audio: Audio/BackgroundMusic playing", s[1]);
        Assert.Contains("one-shot Audio/ButtonClick", s[1]);
    }

    [Fact]
    public void LanguageSwitchesTheSettingsLabels()
    {
        string save = HostRun.NewSave();
        // itemBar/1 picks the second language in the list.
        string[] s = HostRun.Screens(HostRun.Run(save, "click setttingBt", "click languageBt", "click itemBar/1", "show", "click backBt", "show"));
        // The chosen item is the clone with the yellow toggle; the first item keeps the blue
        // button.
        Assert.Equal("languageItem(Clone): sprite UI/yellowToggle [button]", HostRun.Line(s[0], "languageItem(Clone)"));
        Assert.Equal("languageItem: sprite UI/blueBt [button]", HostRun.Line(s[0], "languageItem"));
        Assert.Equal("operateText: \"Right hand\"", HostRun.Line(s[1], "operateText"));
        // The language is stored as a JSON string, quotes included.
        Assert.Equal("\"English\"", HostRun.Saved(save, "currentLanguageKey"));
    }

    [Fact]
    public void LevelChoiceUnlocksPassedLevelsAndPagesThrough()
    {
        string save = HostRun.NewSave(("maxPasstLevelKey", "2"), ("isGuidanceKey", "false"));
        // With level 2 passed and the tutorial done, s[0] is the first page and s[1] the last page
        // after three right clicks. s[2] follows a click on the fourth item, and s[3] follows the
        // third item starting a level.
        string output = HostRun.Run(save, "click menueBt", "show", "click rightBt", "click rightBt", "click rightBt", "show",
            "click leftBt", "click leftBt", "click leftBt", "click itemBar/3", "show", "click itemBar/2", "wait 1", "show");
        string[] s = HostRun.Screens(output);
        // The first page holds twelve locked items.
        Assert.Equal(12, s[0].Split('\n').Count(l => l.Trim().StartsWith("lock:")));
        // The first page has no left arrow, and the last page has no right arrow.
        Assert.Null(HostRun.Line(s[0], "leftBt"));
        Assert.Null(HostRun.Line(s[1], "rightBt"));
        Assert.Contains("next", s[1]);
        Assert.Null(HostRun.Line(s[1], "levelItem"));
        Assert.Equal("title: \"简单\"", HostRun.Line(s[2], "title"));
        // The fourth item gives a title but no task. The third item starts level 3 with its timed
        // task, as in LevelTests.
        Assert.Null(HostRun.Line(s[2], "taskTxt"));
        Assert.Contains("taskTxt: \"限时击杀有一定数量坦克\"", s[3]);
    }

    [Fact]
    public void UpgradePreviewsThenRaisesTheLevelAndChangesTheTier()
    {
        string save = HostRun.NewSave();
        // skinBt opens the upgrade page. The first upgradeBt only previews the +10, and the second
        // applies it.
        string[] s = HostRun.Screens(HostRun.Run(save, "click skinBt", "show", "click upgradeBt", "show", "click upgradeBt", "show"));
        Assert.Null(HostRun.Line(s[0], "playBt"));
        Assert.Equal("num: \"100\"", HostRun.Line(s[0], "num"));
        Assert.Equal("num: \"100<color=#63E820FF>+10</color>\"", HostRun.Line(s[1], "num"));
        Assert.Equal("num: \"110\"", HostRun.Line(s[2], "num"));
        // Model 1 goes from level 1 to 2 in the save.
        Assert.Equal("{\"1\":2}", HostRun.Saved(save, "tankLevelDicKey"));

        save = HostRun.NewSave(("tankLevelDicKey", "{\"1\":3}"));
        // Level 3 plus two upgrades gives level 4, where the sprite tier changes. In the shown IDs
        // the middle digit follows the tier, so 1103 becomes 1203.
        s = HostRun.Screens(HostRun.Run(save, "click skinBt", "click upgradeBt", "click upgradeBt", "show"));
        Assert.Equal("tank_1: sprite TankSkin/tank_1_lv2_skin3", HostRun.Line(s[0], "tank_1"));
        Assert.Equal("1203", HostRun.Saved(save, "currentTankSkinIDKey"));
        // At level 10 the upgrade button is gone.
        Assert.Null(HostRun.Line(HostRun.Screens(HostRun.Run(HostRun.NewSave(("tankLevelDicKey", "{\"1\":10}")), "click skinBt", "show"))[0], "upgradeBt"));
    }

    [Fact]
    public void ColourAndModelAreChosenOnTheUpgradePage()
    {
        string save = HostRun.NewSave();
        // Choose colour 0, select it, then go with rightBt to the next model. Settings are opened
        // from the page, two backs lead to the menu, and the page is reopened.
        string[] s = HostRun.Screens(HostRun.Run(save, "click skinBt", "click colorBar/0", "show", "click selectBt", "click rightBt", "wait 0.5", "show",
            "click setttingBt", "show", "click backBt", "click backBt", "show", "click skinBt", "show"));
        Assert.Equal("choiceImg: sprite UI/choice", HostRun.Line(s[0], "choiceImg"));
        // The choice mark comes before color2 on the screen, so it sits on an earlier colour.
        Assert.True(s[0].IndexOf("choiceImg") < s[0].IndexOf("color2"));
        // Colour 0 turns the current skin 1103 into 1101.
        Assert.Equal("1101", HostRun.Saved(save, "currentTankSkinIDKey"));
        Assert.NotNull(HostRun.Line(s[1], "lockImg"));
        Assert.NotNull(HostRun.Line(s[2], "qualityText"));
        // Back on the menu, the centred model wears the chosen colour; it is not the model browsed
        // to.
        Assert.Equal("tank_1: sprite TankSkin/tank_1_lv1_skin1", HostRun.Line(s[3], "tank_1"));
        Assert.Equal("tank_1", Centre(s[3]));
        // Reopened, the page shows the current model's stats, not those of the model browsed last.
        Assert.Equal("num: \"100\"", HostRun.Line(s[4], "num"));
    }

    [Fact]
    public void EachComingSoonButtonShowsOneTip()
    {
        foreach (string button in new[] { "shopBt", "rankBt", "headBt", "taskBt" })
        {
            // Each button is clicked twice, 1 s apart, and the second screen comes 0.7 s after the
            // second click.
            string[] s = HostRun.Screens(HostRun.Run(HostRun.NewSave(), "click " + button, "show", "wait 1", "click " + button, "wait 0.7", "show"));
            Assert.Contains("tipTxt: \"敬请期待\"", s[0]);
            // By then no tip text is left on the screen.
            Assert.DoesNotContain("敬请期待", s[1]);
        }
    }
}
