using UnityEngine;
using Xunit;

public class PrefsTests : EngineTest
{
    [Fact]
    public void SettingsSurviveARestart()
    {
        new PrefFloat("appui.fasteranimation.my", false, 0).Value = 2.5f;
        new PrefBool("sound.musicPaused", false, false).Value = true;
        new IntPrefBackedVar("count", 1).Value = 7;
        new BoolPrefBackedVar("chapterone.hardmode", false).Value = true;
        new PrefBackedVar("PassAndPlay.P1", "").Value = "Ann";

        EngineLoop.Reset();

        Assert.Equal(2.5f, new PrefFloat("appui.fasteranimation.my", false, 0).Value);
        Assert.True(new PrefBool("sound.musicPaused", false, false).Value);
        Assert.Equal(7, new IntPrefBackedVar("count", 1).Value);
        Assert.True(new BoolPrefBackedVar("chapterone.hardmode", false).Value);
        Assert.Equal("Ann", new PrefBackedVar("PassAndPlay.P1", "").Value);
        Assert.Equal(3, new IntPrefBackedVar("other", 3).Value);
    }
}
