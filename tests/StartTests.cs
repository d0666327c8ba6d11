/// <summary>
/// The start: the main menu, a tip, the save folder, and the host's answer to mistakes.
/// </summary>
public class StartTests
{
    [Fact]
    public void MenuShowsAndTipComesAndGoesAndSettingsAreSaved()
    {
        string save = HostRun.NewSave();
        // On an empty save the menu shows first, then a coming-soon tip, then the menu 2 s later
        // without it.
        string[] s = HostRun.Screens(HostRun.Run(save, "show", "click shopBt", "show", "wait 2", "show"));
        Assert.Equal("coinCountTxt: \"0\"", HostRun.Line(s[0], "coinCountTxt"));
        Assert.Equal("levelTxt: \"1\"", HostRun.Line(s[0], "levelTxt"));
        Assert.Equal("cardTxt: \"0/10\"", HostRun.Line(s[0], "cardTxt"));
        Assert.Equal("Text: \"fps: 60.0\"", HostRun.Line(s[0], "Text"));
        Assert.Equal("RawImage: texture RenderTexture", HostRun.Line(s[0], "RawImage"));
        Assert.Contains("audio: Audio/BackgroundMusic playing", s[0]);
        // The substring starts at menueBt, so the tip found is the one printed after that button's
        // line.
        Assert.Equal("tipTxt: \"敬请期待\"", HostRun.Line(s[1].Substring(s[1].IndexOf("menueBt")), "tipTxt"));
        Assert.DoesNotContain("敬请期待", s[2]);
        // Even with no input, the first start writes the default current skin.
        Assert.Equal("1103", HostRun.Saved(save, "currentTankSkinIDKey"));
    }

    [Fact]
    public void SecondStartReadsTheSaveBack()
    {
        // Coins, a level-3 model 1 and its owned skin are written before the start.
        string save = HostRun.NewSave(("coinCountKey", "25"), ("tankLevelDicKey", "{\"1\":3}"), ("ownerTankSkinLisKey", "[1103]"));
        string s = HostRun.Screens(HostRun.Run(save, "show"))[0];
        Assert.Equal("coinCountTxt: \"25\"", HostRun.Line(s, "coinCountTxt"));
        Assert.Equal("levelTxt: \"3\"", HostRun.Line(s, "levelTxt"));
    }

    [Fact]
    public void MistakesPrintAMessageAndTheHostGoesOn()
    {
        // An unknown command and a click on an absent object each print a message. The show after
        // them still prints exactly one screen.
        string output = HostRun.Run(HostRun.NewSave(), "jump", "click nothingHere", "show");
        Assert.Contains("unknown command: jump", output);
        Assert.Contains("no active object: nothingHere", output);
        Assert.Single(HostRun.Screens(output));
    }
}
