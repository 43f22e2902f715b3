/*
 * Plays the two-player mode from its menu and checks how rounds end. Battle sets the round time
 * slider and the PanicBomb toggle, starts the round and waits 70 frames. Trap has player one hold
 * KakomiButton over a right-angle path around player two. Two and Winner read player two's
 * component and the winner text afresh on each use.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Session;

public class VsTests
{
    static Player_VS Two => Find<Player_VS>("Player2");

    static string Winner => Find<Text>("Winner").text;

    static Session Battle(string time = "3", string panic = "on") =>
        new Session().Do("click Vs", "slide Time " + time, "toggle PanicBomb " + panic, "click Start", "wait 70");

    /// <summary>Player one draws a rectangle around player two, alternately from either corner.</summary>
    static Session Trap(Session s, int sign) =>
        s.Do("hold KakomiButton", $"axis Horizontal {sign}", "wait 60", "axis Horizontal 0", $"axis Vertical {sign}", "wait 50",
            "axis Vertical 0", "release KakomiButton", "wait 60");

    [Fact]
    public void TrappingTheOtherPlayerHurtsIt()
    {
        var s = Trap(Battle(), 1);
        // One trap takes 10 of player two's 50 HP.
        Assert.Equal(40, Two.HP);
        Assert.Equal("40/50", Find<Text>("Player2HPText").text);
    }

    [Fact]
    public void AKnockOutNamesTheOtherPlayerAndKakomiButtonReturnsToTheMenu()
    {
        var s = Battle();
        // The sign alternates so that each trap runs back from where the last one ended. Five
        // traps at 10 each bring 50 HP to 0.
        for (int i = 0; i < 5; i++) s = Trap(s, i % 2 == 0 ? 1 : -1);
        Assert.True(Two.HP <= 0);
        Assert.Equal("Player1 Win!!", Winner);
        Assert.Contains("sound: KGameOver", s.Lines);
        // The first KakomiButton press reloads VSmodeTest. After 180 frames, another press returns
        // to VSModeMenu.
        s.Do("press KakomiButton", "wait 1");
        Assert.Equal("VSmodeTest", Scene);
        s.Do("wait 180", "press KakomiButton", "wait 1");
        Assert.Equal("VSModeMenu", Scene);
    }

    [Fact]
    public void AtTimeUpTheHigherHpWinsAndEqualHpIsADraw()
    {
        // With the time slider at 1 and no traps, both players end with equal HP, which gives a
        // draw. One trap before time-up makes player one the winner.
        var s = Battle("1", "off").Do("wait 3600");
        Assert.Equal("Draw!!!", Winner);
        s = Trap(Battle("1", "off"), 1).Do("wait 3600");
        Assert.Equal("Player1 Win!!", Winner);
    }

    [Fact]
    public void PanicBombsFallUnderFortySecondsOnlyWhenOn()
    {
        var s = Battle("1", "off").Do("wait 1500");
        Assert.DoesNotContain("sound: fall", s.Lines);
        // With bombs on, no fall sound has played by 1140 frames, but one has by 1500, and a
        // VSmodeBomb is then in the scene. With bombs off, no fall sound plays by 1500.
        s = Battle("1", "on").Do("wait 1140");
        Assert.DoesNotContain("sound: fall", s.Lines);
        s.Do("wait 360");
        Assert.Contains("sound: fall", s.Lines);
        Assert.NotNull(Engine.SceneObjects.FirstOrDefault(o => o.name == "VSmodeBomb(Clone)"));
        // None fall once the round is over.
        s.Do("wait 2160");
        int falls = s.Lines.Count(l => l == "sound: fall");
        s.Do("wait 120");
        Assert.NotEqual("", Winner);
        Assert.Equal(falls, s.Lines.Count(l => l == "sound: fall"));
    }

    [Fact]
    public void PausePressedDuringTheIntroHoldsTheRound()
    {
        // Pausing 10 frames into the intro keeps timeScale at 0 for 120 frames. Pressing Pause
        // again restores it to 1.
        var s = new Session().Do("click Vs", "click Start", "wait 10", "press Pause", "wait 120");
        Assert.Equal(0f, Time.timeScale);
        s.Do("press Pause");
        Assert.Equal(1f, Time.timeScale);
    }
}
