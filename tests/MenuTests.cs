/*
 * Drives the title, option, ranking, game-over, game-clear, versus and end-roll scenes through a
 * Session that replays scripted steps such as click, press, slide, toggle, choose, type and wait.
 * Each test then checks the loaded scene through Scene, widgets through Find, the static Data and
 * manager instances, and the Session's output lines. Every test begins with a new Session before
 * it sets Data or writes ranking files under Score through RankingBase.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Session;

public class MenuTests
{
    [Fact]
    public void TitleButtonsOpenTheirScenesAndEscapeReturns()
    {
        // The title plays KClear as soon as it is loaded. After each scene change, pressing Escape
        // and then waiting one step brings back the title before the next click.
        var s = new Session();
        Assert.Contains("sound: KClear", s.Lines);
        s.Do("click Option");
        Assert.Equal("Option", Scene);
        s.Do("press Escape", "wait 1");
        Assert.Equal("Title_Scene", Scene);
        s.Do("click Ranking");
        Assert.Equal("RankingEasy", Scene);
        s.Do("press Escape", "wait 1", "click Vs");
        Assert.Equal("VSModeMenu", Scene);
        s.Do("press Escape", "wait 1", "click Exit");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void HiddenKeysSetHardAndTheContinuePoint()
    {
        // Pressing O alone turns on owataMode and plays a voice sound. The next nine key presses
        // then set Hard and checkpoint 10, and after one wait they load Stage3Ver2.
        var s = new Session().Do("press O");
        Assert.True(Data.owataMode);
        Assert.Contains("sound: usiVoice", s.Lines);
        s.Do("press P", "press U", "press S", "press P", "press U", "press R", "press O", "press S", "press E", "wait 1");
        Assert.Equal(Difficulity.Hard, Data.difficulity);
        Assert.Equal(10, Data.LastCheckPointNumber);
        Assert.Equal("Stage3Ver2", Scene);
    }

    [Fact]
    public void OptionsSetDifficultyAndFullScreen()
    {
        // Choosing entry 0 of the Difficulty dropdown gives Easy. Clicking HARD then makes only
        // that button non-interactable, and the choice is still in Data after returning to the
        // title.
        var s = new Session().Do("click Option", "choose Difficulty 0");
        Assert.Equal(Difficulity.Easy, Data.difficulity);
        s.Do("click HARD");
        Assert.Equal(Difficulity.Hard, Data.difficulity);
        Assert.False(Find<Button>("HARD").interactable);
        Assert.True(Find<Button>("EASY").interactable && Find<Button>("NORMAL").interactable);
        s.Do("click FullScreen");
        Assert.False(Screen.fullScreen);
        s.Do("click Title");
        Assert.Equal("Title_Scene", Scene);
        Assert.Equal(Difficulity.Hard, Data.difficulity);
    }

    [Fact]
    public void VolumeSlidersSetTheAudioManagersVolumes()
    {
        // Leaving Option and opening it again checks that the SE slider is rebuilt from the stored
        // 0.6 rather than a default. The third argument compares to three decimal places.
        new Session().Do("click Option", "slide BGM 0.3", "slide SE 0.6", "press Escape", "wait 1", "click Option");
        Assert.Equal(0.3f, AudioManager.Instance.GetBGMVolume(), 3);
        Assert.Equal(0.6f, AudioManager.Instance.GetSEVolume(), 3);
        Assert.Equal(0.6f, Find<Slider>("SE").value, 3);
    }

    [Fact]
    public void GameOverContinueReloadsTheStoredStageWithHalfTheScore()
    {
        var s = new Session();
        // Half of 1001 is shown as Score:500, so the halved score is rounded down.
        Data.SetScore(1001);
        Data.SetLastStageName("Stage2");
        s.Load("GameOver").Do("click Continue", "wait 1");
        Assert.Equal("Stage2", Scene);
        Assert.Equal("Score:500", Find<Text>("Score").text);
    }

    [Fact]
    public void GameOverTitleAsksANameRefusesAnEmptyOneAndSavesIt()
    {
        var s = new Session();
        // With an empty Normal ranking, 500 places 1st. Register with no name plays the damage
        // sound and writes no Score/test2. Return then submits the typed name and opens the Normal
        // ranking.
        Data.SetScore(500);
        s.Load("GameOver").Do("click Title");
        Assert.Equal("You rankin 1st !!\nPlease register name", Find<Text>("rankin").text);
        s.Do("click Register");
        Assert.Contains("sound: damage", s.Lines);
        Assert.False(File.Exists("Score/test2"));
        s.Do("type InputField Ann Lee", "press Return", "wait 1");
        Assert.Equal("RankingNormal", Scene);
        Assert.Equal("1st  Ann Lee  500\n", Find<Text>("RankingText").text);
    }

    [Fact]
    public void GameOverTitleWithoutAPlaceReturnsToTheTitle()
    {
        var s = new Session();
        // Ten saved scores of 1000 leave 10 without a place, so Title goes straight back to the
        // title and resets the score to 0.
        for (int i = 0; i < 10; i++) RankingBase.SaveRanking(1000, "x", "Score/test2");
        Data.SetScore(10);
        s.Load("GameOver").Do("click Title", "wait 1");
        Assert.Equal("Title_Scene", Scene);
        Assert.Equal(0, Data.score);
    }

    [Fact]
    public void GameClearSavesAName()
    {
        var s = new Session();
        Data.SetDifficulty(Difficulity.Easy);
        Data.SetScore(300);
        s.Load("GameClear");
        Assert.StartsWith("Score  300\n\nYou rankin 1st", Find<Text>("rankin").text);
        s.Do("type InputField Bo", "click Register", "wait 1");
        // A second score of 300 would come 2nd in Score/test1, which shows the registered 300 went
        // into the Easy file.
        Assert.Equal(2, RankingBase.Return_Rankin("Score/test1", 300));
        Assert.Equal("RankingEasy", Scene);
    }

    [Fact]
    public void RankingScreensShowTheirTables()
    {
        var s = new Session();
        // A score saved straight to Score/test3 is what the Hard ranking shows.
        RankingBase.SaveRanking(70, "Cy", "Score/test3");
        s.Do("click Ranking", "click Hard");
        Assert.Equal("RankingHard", Scene);
        Assert.Equal("1st  Cy  70\n", Find<Text>("RankingText").text);
        s.Do("click Title");
        Assert.Equal("Title_Scene", Scene);
    }

    [Fact]
    public void VsMenuSettingsReachTheDataManager()
    {
        // The time slider counts minutes: 5 becomes a timeLimit of 300, five times sixty, and the
        // label reads 5 min.
        var s = new Session().Do("click Vs", "slide Time 5", "toggle PanicBomb off");
        Assert.Equal(300f, VSmodeDataManager.Instance.timeLimit);
        Assert.False(VSmodeDataManager.Instance.isEnablePanicBomb);
        Assert.Equal("5 min", Find<Text>("TimeLimit").text);
        s.Do("click Return");
        Assert.Equal("Title_Scene", Scene);
    }

    [Fact]
    public void EndRollOpensGameClearOnceItsTextsHaveScrolled()
    {
        // A press right after loading does not leave the end roll. Only after 400 more waits have
        // let the texts scroll does the press open GameClear.
        var s = new Session().Load("EndRoll").Do("press KakomiButton", "wait 1");
        Assert.Equal("EndRoll", Scene);
        s.Do("wait 400", "press KakomiButton", "wait 1");
        Assert.Equal("GameClear", Scene);
    }
}
