using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Session;

public class StageTests
{
    static Player Player => Find<Player>("Player");

    static GameObject Named(string name) => Engine.SceneObjects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    /// <summary>Holds KakomiButton while walking the two sides of a rectangle, then lets go.</summary>
    static Session Draw(Session s, string firstAxis, int first, string secondAxis, int second) =>
        s.Do("hold KakomiButton", "axis " + firstAxis, "wait " + first, "axis Horizontal 0", "axis Vertical 0",
            "axis " + secondAxis, "wait " + second, "axis Horizontal 0", "axis Vertical 0", "release KakomiButton", "wait 1");

    static Session Walk(Session s, string axis, int frames) => s.Do("axis " + axis, "wait " + frames, "axis Horizontal 0", "axis Vertical 0");

    [Fact]
    public void ARectangleAroundAnEnemyTrapsItAndScores()
    {
        var s = Draw(new Session().Do("click Start", "wait 5"), "Horizontal 1", 45, "Vertical 1", 45);
        Assert.Contains("sound: kidnap", s.Lines);
        Assert.Equal("Score:10", Find<Text>("Score").text);
        Assert.Equal("1Combo", Find<Text>("Combo").text);
        s.Do("wait 130");
        Assert.Null(Named("RandomWalkEnemy"));
    }

    [Fact]
    public void AnEmptyRectangleMakesABarrierBlockThatDecays()
    {
        var s = Draw(new Session().Do("click Start", "wait 5"), "Vertical 1", 30, "Horizontal -1", 20);
        Assert.Contains("sound: brockAppear", s.Lines);
        Assert.NotNull(Named("BarrierBlock(Clone)"));
        s.Do("wait 240");
        Assert.Null(Named("BarrierBlock(Clone)"));
    }

    [Fact]
    public void TouchingAnEnemyCostsHpAndKnocksBack()
    {
        var s = Walk(new Session().Do("click Start", "wait 5"), "Horizontal 1", 25);
        s = Walk(s, "Vertical 1", 30);
        Assert.Equal(90, Player.HP);
        Assert.Contains("sound: damage", s.Lines);
        Assert.Equal("90/100", Find<Text>("HP").text);
    }

    [Fact]
    public void ItemsRaiseHpAndEnergy()
    {
        var s = new Session().Do("click Start", "wait 5", "hold KakomiButton");
        s = Walk(s, "Horizontal 1", 40);
        s = Walk(s, "Horizontal -1", 70);
        Assert.Contains("sound: magicStatusCure1", s.Lines);
        Assert.True(Player.KakomiEnergy > 45);
        s = Walk(s.Do("release KakomiButton"), "Horizontal 1", 48);
        s = Walk(s, "Vertical 1", 30);
        Assert.Equal(90, Player.HP);
        s = Walk(s, "Vertical -1", 30);
        s = Walk(s, "Horizontal -1", 30);
        s = Draw(s, "Horizontal 1", 60, "Vertical 1", 60);
        Assert.NotNull(Named("LifeUp(Clone)"));
        s = Walk(s, "Horizontal -1", 25);
        s = Walk(s, "Vertical -1", 40);
        Assert.Equal(100, Player.HP);
    }

    [Fact]
    public void PauseStopsAndResumesTime()
    {
        var s = new Session().Do("click Start", "wait 5", "press Pause");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("-Pause-", Find<Text>("Pause").text);
        float t = Time.time;
        s.Do("wait 30");
        Assert.Equal(t, Time.time);
        s.Do("press Pause");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TimeOutEndsInGameOverAfterAKey()
    {
        var s = new Session().Do("click Start", "wait 3060");
        Assert.Contains("sound: alart2", s.Lines);
        Assert.Equal("sound: K11", s.Lines.Last(l => l.StartsWith("sound: K")));
        s.Do("wait 3000", "press Return");
        Assert.Contains("sound: KGameOver", s.Lines);
        Assert.Equal("Stage1", Scene);
        s.Do("wait 60", "press Return", "wait 1");
        Assert.Equal("GameOver", Scene);
    }

    [Fact]
    public void HpZeroEndsInGameOverAndContinueStartsAtTheCheckpoint()
    {
        var s = new Session().Do("press O", "click Start", "wait 5");
        s = Walk(s, "Vertical -1", 40);
        Assert.Contains("CheckPointResistered:0", s.Lines);
        s = Walk(s, "Vertical 1", 40);
        s = Walk(s, "Horizontal 1", 25);
        s = Walk(s, "Vertical 1", 30);
        Assert.True(Player.HP <= 0);
        s.Do("wait 70", "press Return", "wait 1");
        Assert.Equal("GameOver", Scene);
        s.Do("click Continue", "wait 1");
        Assert.Equal("Stage1", Scene);
        Assert.Equal(new Vector3(0, -5, 0), Player.transform.position);
    }

    static int Frames(float distance, float speed) => (int)System.Math.Round(System.Math.Abs(distance) / speed * 60);

    /// <summary>Walks to a point, first up or down, then across, as a player steers by eye.</summary>
    static Session GoTo(Session s, float x, float y)
    {
        var p = Player.transform.position;
        s = Walk(s, "Vertical " + System.Math.Sign(y - p.y), Frames(y - p.y, 8.5f));
        return Walk(s, "Horizontal " + System.Math.Sign(x - Player.transform.position.x), Frames(x - Player.transform.position.x, 8.5f));
    }

    [Fact]
    public void BeatingTheBossClearsTheStageAndAKeyOpensTheNext()
    {
        var s = new Session().Do("click Option", "click EASY", "click Game", "wait 5");
        s = Walk(s, "Horizontal 1", 160);
        Assert.Equal(GameState.BossBattle, Find<StageManager>().StateOfGame);
        Assert.Equal("sound: K12", s.Lines.Last(l => l.StartsWith("sound: K")));
        var boss = Find<SuperSyatiku>();
        string dbg = "";
        for (int i = 0; i < 15 && boss.HP > 0; i++)
        {
            for (int pass = 0; pass < 2; pass++)
                s = GoTo(s, boss.transform.position.x - 2, boss.transform.position.y - 3);
            var b = boss.transform.position;
            float vx = boss.GetComponent<Rigidbody2D>().velocity.x;
            float length = (b.x + 3 - Player.transform.position.x + vx * 4.2f / 7.9f) / (1 - vx / 7.9f);
            if (length > 0) s = Draw(s, "Horizontal 1", Frames(length, 7.9f), "Vertical 1", Frames(4.2f, 7.9f));
            s.Do("wait 20");
            dbg += $"[{i}] boss {b} -> {boss.transform.position} v {vx} HP {boss.HP} player {Player.transform.position} hp {Player.HP} len {length} E {Player.KakomiEnergy}\n";
        }
        Assert.True(boss.HP <= 0, dbg + string.Join("|", s.Lines.Where(l => !l.StartsWith("sound"))));
        s.Do("wait 150");
        Assert.Equal(GameState.LevelClear, Find<StageManager>().StateOfGame);
        s.Do("wait 200", "press Return", "wait 1");
        Assert.Equal("Stage2", Scene);
    }

    [Fact]
    public void AKidnappedEnemyKnocksAFlyingOneDown()
    {
        var s = new Session().Load("Stage3").Do("wait 5");
        var drone = Named("Drone");
        s = Draw(s, "Horizontal 1", 45, "Vertical 1", 45);
        s.Do("wait 30");
        Assert.Contains("sound: punchhigh1", s.Lines);
        Assert.True(drone.GetComponent<Rigidbody2D>().gravityScale > 0);
    }

    [Fact]
    public void ComboCountsUpToItsCapWithABonusAndRunsOut()
    {
        var s = new Session().Do("click Start", "wait 5");
        var stage = Find<StageManager>();
        stage.AddPointToScore(10, 2);
        stage.AddPointToScore(10, 40);
        s.Do("wait 1");
        Assert.Equal("Score:2420", Find<Text>("Score").text);
        Assert.Equal("42Combo", Find<Text>("Combo").text);
        s.Do("wait 560");
        Assert.Equal("0Combo", Find<Text>("Combo").text);
    }

    [Fact]
    public void AnEnemyOnTheLineIsLeftOutAndNoBlockIsMade()
    {
        var s = Draw(new Session().Do("click Start", "wait 5"), "Vertical 1", 45, "Horizontal 1", 23);
        Assert.Equal(0, Find<EnemyBase>("RandomWalkEnemy").HP);
        Assert.Null(Named("BarrierBlock(Clone)"));
    }

    [Fact]
    public void TheClearBonusComesFromTimeLeftAndCombo()
    {
        var s = new Session().Do("click Start", "wait 30");
        var stage = Find<StageManager>();
        stage.AddPointToScore(10, 1);
        stage.SetGameState(GameState.LevelClear);
        Assert.Equal(10 + 9900 + 200, Data.score);
    }
}
