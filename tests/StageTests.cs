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

    /// <summary>Sets both axes toward a point, as a player steers by eye.</summary>
    static void Steer(Session s, Vector3 target)
    {
        var d = target - Player.transform.position;
        s.Do($"axis Horizontal {System.Math.Clamp(d.x * 4, -1, 1)}", $"axis Vertical {System.Math.Clamp(d.y * 4, -1, 1)}");
    }

    [Fact]
    public void BeatingTheBossClearsTheStageAndAKeyOpensTheNext()
    {
        var s = new Session().Do("click Option", "click EASY", "click Game", "wait 5");
        s = Walk(s, "Horizontal 1", 160);
        Assert.Equal(GameState.BossBattle, Find<StageManager>().StateOfGame);
        Assert.Equal("sound: K12", s.Lines.Last(l => l.StartsWith("sound: K")));
        // A player watches the boss: waits above it, then draws around it toward the side it moves to,
        // and lets go early when hit or out of energy.
        var boss = Find<SuperSyatiku>();
        bool drawing = false;
        Vector3 start = Vector3.zero;
        int hp = 0;
        float side = 1;
        for (int step = 0; step < 2400 && boss.HP > 0; step++)
        {
            Vector3 b = boss.transform.position, p = Player.transform.position;
            Assert.True(System.Math.Abs(b.x - 30) < 9.5f && System.Math.Abs(b.y) < 9.5f && System.Math.Abs(p.x - 30) < 9.5f && System.Math.Abs(p.y) < 9.5f);
            var v = boss.GetComponent<Rigidbody2D>().velocity;
            if (!drawing && System.Math.Abs(v.x) < 0.1f && (b.x > 38 || b.x < 22))
                Steer(s, b);
            else if (!drawing)
            {
                var above = new Vector3(b.x, b.y + 3.6f);
                if ((above - p).magnitude < 0.6f && Player.KakomiEnergy > 90 && (v.x > 0 ? 39 - b.x : b.x - 21) > 6)
                {
                    s.Do("hold KakomiButton");
                    side = v.x >= 0 ? 1 : -1;
                    drawing = true;
                    start = p;
                    hp = Player.HP;
                }
                else if (p.y < b.y + 3.4f)
                    Steer(s, new Vector3(b.x + (p.x < b.x ? -4.4f : 4.4f), b.y + 3.8f));
                else Steer(s, above);
            }
            else if (System.Math.Min(start.x, p.x) < b.x - 0.9f && System.Math.Max(start.x, p.x) > b.x + 0.9f && start.y > b.y + 1 && p.y < b.y - 1.2f
                || Player.KakomiEnergy < 5 || Player.HP < hp)
            {
                s.Do("release KakomiButton");
                drawing = false;
            }
            else Steer(s, (p.x - b.x) * side < 3.5f ? new Vector3(b.x + 3.9f * side, start.y) : new Vector3(b.x + 3.9f * side, b.y - 1.6f));
        }
        s.Do("wait 150");
        Assert.Equal(GameState.LevelClear, Find<StageManager>().StateOfGame);
        s.Do("wait 200", "press Return", "wait 1");
        Assert.Equal("Stage2", Scene);
    }

    [Fact]
    public void WallsStopThePlayerAndABarrierBlockHoldsEnemiesBackWhileItStands()
    {
        var s = Walk(new Session().Do("click Start", "wait 5"), "Vertical 1", 200);
        Assert.Equal(11, Player.transform.position.y, 2);

        // In Stage2 the Amebas hop toward the player from the lower left; a block is drawn in their way.
        s.Load("Stage2").Do("axis Horizontal -1", "axis Vertical -1", "wait 27", "axis Horizontal 0", "wait 12", "axis Vertical 0");
        s = Draw(s, "Vertical 1", 26, "Horizontal -1", 26);
        s = Walk(s, "Horizontal 1", 28).Do("wait 120");
        var amebas = Engine.SceneObjects.Where(o => o.name == "Ameba").ToList();
        Assert.All(amebas, a => Assert.True(a.transform.position.y < -4.6f));
        s.Do("wait 150");
        Assert.Null(Named("BarrierBlock(Clone)"));
        Assert.All(amebas, a => Assert.True(a.transform.position.y > -4));
    }

    [Fact]
    public void RefrectWalkEnemyTurnsAtTheWallsOfItsHouseAndKeepsItsSpeed()
    {
        var s = Walk(new Session().Do("click Start", "wait 5"), "Vertical -1", 63);
        s = Walk(s, "Horizontal -1", 40);
        var body = Find<RefrectWalkEnemy>().GetComponent<Rigidbody2D>();
        Assert.True(body.velocity.x > 0 && body.velocity.y > 0);
        s.Do("wait 60");
        Assert.True(body.velocity.x < 0 && body.velocity.y < 0);
        Assert.Equal(5, body.velocity.magnitude, 2);
    }

    [Fact]
    public void AFlyingBodyPassesOverThePlayerWithoutHurtingIt()
    {
        var s = new Session().Load("Stage3").Do("wait 5");
        s = Walk(s, "Vertical -1", 49);
        s = Walk(s, "Horizontal 1", 99);
        var ship = Named("BombingShip");
        s.Do("wait 220");
        Assert.True(ship.transform.position.x < Player.transform.position.x - 2);
        Assert.Equal(100, Player.HP);
    }

    [Fact]
    public void TheMonsterHouseShutsItsWallsUntilItsEnemiesAreBeaten()
    {
        var s = Walk(new Session().Do("click Start", "wait 5"), "Vertical -1", 63);
        s = Walk(s, "Horizontal -1", 40);
        Assert.Equal(4, Engine.SceneObjects.Count(o => o.activeInHierarchy && o.tag == "Field" && o.transform.parent?.name == "MonsterHouse"));

        // A player sweeps the house from the corner farthest from an enemy (waiting for a chaser to come
        // near first) and lets go as soon as that enemy lies inside the rectangle.
        float minX = -9, maxX = -3, minY = -11, maxY = -6;
        for (int round = 0; round < 12; round++)
        {
            var target = Engine.SceneObjects.Where(o => o.activeInHierarchy && o.tag == "Enemy" && o.transform.parent?.name == "MonsterHouse"
                && o.layer != LayerMask.NameToLayer("Air")).OrderBy(o => o.GetComponent<RefrectWalkEnemy>() != null).FirstOrDefault();
            if (target == null) break;
            var t = target.transform.position;
            var corner = new[] { new Vector3(minX, minY), new Vector3(minX, maxY), new Vector3(maxX, minY), new Vector3(maxX, maxY) }
                .OrderByDescending(k => (k - t).magnitude).First();
            for (int i = 0; i < 60 && (Player.transform.position - corner).magnitude > 0.2f; i++) Steer(s, corner);
            s.Do("axis Horizontal 0", "axis Vertical 0");
            for (int i = 0; i < 90 && target.GetComponent<FollowEnemy>() != null && (target.transform.position - Player.transform.position).magnitude > 1.7f; i++)
                s.Do("wait 1");
            var p0 = Player.transform.position;
            var first = new Vector3(corner.x == minX ? maxX : minX, p0.y);
            s.Do("hold KakomiButton");
            foreach (var leg in new[] { first, new Vector3(first.x, corner.y == minY ? maxY : minY) })
                for (int i = 0; i < 60 && (Player.transform.position - leg).magnitude > 0.15f; i++)
                {
                    Vector3 q = Player.transform.position, e = target.transform.position;
                    if ((e.x - p0.x) * (e.x - q.x) < 0 && (e.y - p0.y) * (e.y - q.y) < 0 && System.Math.Min(System.Math.Abs(e.x - p0.x), System.Math.Abs(e.x - q.x)) > 0.9f
                        && System.Math.Min(System.Math.Abs(e.y - p0.y), System.Math.Abs(e.y - q.y)) > 0.9f) break;
                    Steer(s, leg);
                }
            s.Do("axis Horizontal 0", "axis Vertical 0", "release KakomiButton", "wait 5");
        }
        s.Do("wait 150");
        Assert.Null(Named("MonsterHouse"));
        Assert.Equal(2, Engine.SceneObjects.Count(o => o.name == "WallTop"));
    }

    [Fact]
    public void KurobeeFaintsWhenABounceBallComesBackOffABarrierBlock()
    {
        var s = Walk(new Session().Load("Stage3").Do("wait 5"), "Horizontal 1", 160);
        s = Walk(s, "Vertical 1", 14);
        // The first volley of three balls is let through; then a block is drawn between the player and Kurobee.
        while (s.Lines.Count(l => l == "sound: shot1") < 3) s.Do("wait 1");
        s.Do("wait 85", "axis Horizontal 1", "axis Vertical -1", "wait 14", "axis Vertical 0", "wait 1", "axis Horizontal 0");
        s = Draw(s, "Vertical 1", 30, "Horizontal -1", 15);
        var kurobee = Find<Kurobee>().GetComponent<SpriteRenderer>();
        for (int i = 0; i < 20; i++) Steer(s, new Vector3(Player.transform.position.x, kurobee.transform.position.y));
        s.Do("axis Vertical 0");
        int frames = 0;
        while (kurobee.color != Color.blue && frames++ < 300) s.Do("wait 1");
        Assert.Contains("sound: katanaClash1", s.Lines);
        Assert.Equal(Color.blue, kurobee.color);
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
