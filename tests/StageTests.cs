/*
 * Plays whole stages through a Session by feeding held buttons, axis values and frame waits, then
 * checks scene objects, printed sound lines, UI texts and Player state against what play should
 * produce. Walk and Draw turn axis moves into straight legs and two-legged rectangle outlines.
 * Steer points both axes at a target each time it is called. The boss and attack-ship tests run
 * loops that read positions on every step and choose the next input from them, with Room and Gap
 * supplying the geometry. Objects are looked up afresh on each read, because scenes are loaded and
 * reloaded during a test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Session;

public class StageTests
{
    /// <summary>
    /// Looked up through Engine.SceneObjects on every use, so after a scene load it refers to the
    /// new scene's player.
    /// </summary>
    static Player Player => Find<Player>("Player");

    /// <summary>
    /// Returns null when no active object has that name. Tests use this to check that an enemy,
    /// block or house is gone.
    /// </summary>
    static GameObject Named(string name) => Engine.SceneObjects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    /// <summary>Holds KakomiButton while walking the two sides of a rectangle, then lets go.</summary>
    static Session Draw(Session s, string firstAxis, int first, string secondAxis, int second) =>
        s.Do("hold KakomiButton", "axis " + firstAxis, "wait " + first, "axis Horizontal 0", "axis Vertical 0",
            "axis " + secondAxis, "wait " + second, "axis Horizontal 0", "axis Vertical 0", "release KakomiButton", "wait 1");

    /// <summary>
    /// Zeroing both axes afterwards leaves the player standing, so the next Walk or Draw starts
    /// from rest along its own axis.
    /// </summary>
    static Session Walk(Session s, string axis, int frames) => s.Do("axis " + axis, "wait " + frames, "axis Horizontal 0", "axis Vertical 0");

    [Fact]
    public void ARectangleAroundAnEnemyTrapsItAndScores()
    {
        // From the start point, 45 frames right then 45 up outline a rectangle containing the
        // enemy. The capture sound plays, the score reads 10 and the combo reads 1.
        var s = Draw(new Session().Do("click Start", "wait 5"), "Horizontal 1", 45, "Vertical 1", 45);
        Assert.Contains("sound: kidnap", s.Lines);
        Assert.Equal("Score:10", Find<Text>("Score").text);
        Assert.Equal("1Combo", Find<Text>("Combo").text);
        // The captured enemy stays in the scene for a while; after 130 more frames it is no longer
        // active.
        s.Do("wait 130");
        Assert.Null(Named("RandomWalkEnemy"));
    }

    [Fact]
    public void AnEmptyRectangleMakesABarrierBlockThatDecays()
    {
        // Going up then left encloses no enemy, so a barrier block appears instead. It is gone 240
        // frames later.
        var s = Draw(new Session().Do("click Start", "wait 5"), "Vertical 1", 30, "Horizontal -1", 20);
        Assert.Contains("sound: brockAppear", s.Lines);
        Assert.NotNull(Named("BarrierBlock(Clone)"));
        s.Do("wait 240");
        Assert.Null(Named("BarrierBlock(Clone)"));
    }

    [Fact]
    public void TouchingAnEnemyCostsHpAndKnocksBack()
    {
        // Walking right 25 frames and then up 30 frames runs the player into an enemy.
        var s = Walk(new Session().Do("click Start", "wait 5"), "Horizontal 1", 25);
        s = Walk(s, "Vertical 1", 30);
        // One touch on this stage takes 10 of the 100 HP, and the HP text shows the same value as
        // current/maximum.
        Assert.Equal(90, Player.HP);
        Assert.Contains("sound: damage", s.Lines);
        Assert.Equal("90/100", Find<Text>("HP").text);
        // On Normal an electrified Kurage's touch costs 3.
        Walk(Walk(new Session().Load("Stage3").Do("wait 5"), "Vertical 1", 50), "Horizontal 1", 100);
        Assert.Equal(97, Player.HP);
    }

    [Fact]
    public void ItemsRaiseHpAndEnergy()
    {
        // KakomiButton stays held across both walks. The cure sound and energy above 45 afterwards
        // are what the test takes as an energy item picked up along the way.
        var s = new Session().Do("click Start", "wait 5", "hold KakomiButton");
        s = Walk(s, "Horizontal 1", 40);
        s = Walk(s, "Horizontal -1", 70);
        Assert.Contains("sound: magicStatusCure1", s.Lines);
        Assert.True(Player.KakomiEnergy > 45);
        // The button is let go before the next walk, so this leg is plain movement.
        s = Walk(s.Do("release KakomiButton"), "Horizontal 1", 48);
        s = Walk(s, "Vertical 1", 30);
        // This walk leads into a 10 HP hit, which gives the LifeUp found below something to
        // restore.
        Assert.Equal(90, Player.HP);
        s = Walk(s, "Vertical -1", 30);
        s = Walk(s, "Horizontal -1", 30);
        // A 60-by-60-frame rectangle from here uncovers a LifeUp.
        s = Draw(s, "Horizontal 1", 60, "Vertical 1", 60);
        Assert.NotNull(Named("LifeUp(Clone)"));
        s = Walk(s, "Horizontal -1", 25);
        s = Walk(s, "Vertical -1", 40);
        // Walking onto the LifeUp brings HP back to 100.
        Assert.Equal(100, Player.HP);
    }

    [Fact]
    public void PauseStopsAndResumesTime()
    {
        var s = new Session().Do("click Start", "wait 5", "press Pause");
        // Pausing sets timeScale to 0 and shows the pause text.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("-Pause-", Find<Text>("Pause").text);
        float t = Time.time;
        s.Do("wait 30");
        // Time.time does not advance over 30 frames while timeScale is 0. Pressing Pause again
        // restores timeScale to 1.
        Assert.Equal(t, Time.time);
        s.Do("press Pause");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TimeOutEndsInGameOverAfterAKey()
    {
        // 3060 frames from the start run the stage timer down. The alarm must have played, and K11
        // must be the latest sound whose name starts with K.
        var s = new Session().Do("click Start", "wait 3060");
        Assert.Contains("sound: alart2", s.Lines);
        Assert.Equal("sound: K11", s.Lines.Last(l => l.StartsWith("sound: K")));
        // The first Return after the time-out plays KGameOver but leaves Stage1 loaded. A second
        // Return 60 frames later switches to GameOver.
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
        // Walking 40 frames down passes a checkpoint, and the game prints its registration with
        // index 0.
        s = Walk(s, "Vertical -1", 40);
        Assert.Contains("CheckPointResistered:0", s.Lines);
        s = Walk(s, "Vertical 1", 40);
        s = Walk(s, "Horizontal 1", 25);
        s = Walk(s, "Vertical 1", 30);
        // After walking back up, the player takes touches until HP reaches 0 or below.
        Assert.True(Player.HP <= 0);
        s.Do("wait 70", "press Return", "wait 1");
        Assert.Equal("GameOver", Scene);
        // Continue reloads Stage1 and places the player at the registered checkpoint, (0, -5, 0),
        // rather than at the stage start.
        s.Do("click Continue", "wait 1");
        Assert.Equal("Stage1", Scene);
        Assert.Equal(new Vector3(0, -5, 0), Player.transform.position);
    }

    /// <summary>Sets both axes toward a point, as a player steers by eye.</summary>
    static void Steer(Session s, Vector3 target)
    {
        var d = target - Player.transform.position;
        // Each axis is proportional to the offset and saturates at ±1 once the target is 0.25 or
        // more away. For example, an offset of 0.1 gives an axis value of 0.4, so the player slows
        // as it closes in. Each call sets the axes only once, so callers repeat it to follow a
        // moving target.
        s.Do($"axis Horizontal {System.Math.Clamp(d.x * 4, -1, 1)}", $"axis Vertical {System.Math.Clamp(d.y * 4, -1, 1)}");
    }

    [Fact]
    public void BeatingTheBossClearsTheStageAndAKeyOpensTheNext()
    {
        // The EASY choice in the Option menu is made before the game starts.
        var s = new Session().Do("click Option", "click EASY", "click Game", "wait 5");
        // 160 frames to the right bring the player to the boss, which switches the stage to
        // BossBattle and makes K12 the latest K sound.
        s = Walk(s, "Horizontal 1", 160);
        Assert.Equal(GameState.BossBattle, Find<StageManager>().StateOfGame);
        Assert.Equal("sound: K12", s.Lines.Last(l => l.StartsWith("sound: K")));
        // A player watches the boss: waits above it, then draws around it toward the side it moves to,
        // and lets go early when hit or out of energy. Once hit, the boss stands still while it charges
        // its energy balls, and the player draws a small rectangle from the nearest corner around it.
        var boss = Find<SuperSyatiku>();
        // drawing is true while KakomiButton is held. around marks the small rectangle drawn
        // during a charge. start and hp record where a drawing began and the HP at that moment.
        // side is the direction the boss was moving when the drawing began. firstHit is the time
        // its HP first fell below 40.
        bool drawing = false, around = false;
        Vector3 start = Vector3.zero;
        int hp = 0, resting = 0;
        float side = 1, firstHit = -1;
        // This runs at most 2400 steps and ends as soon as the boss's HP reaches 0.
        for (int step = 0; step < 2400 && boss.HP > 0; step++)
        {
            Vector3 b = boss.transform.position, p = Player.transform.position;
            // Boss and player must both stay within 9.5 of (30, 0) on each axis.
            Assert.True(System.Math.Abs(b.x - 30) < 9.5f && System.Math.Abs(b.y) < 9.5f && System.Math.Abs(p.x - 30) < 9.5f && System.Math.Abs(p.y) < 9.5f);
            var v = boss.GetComponent<Rigidbody2D>().velocity;
            // A charge is taken to be under way when the boss is motionless, its HP is below 40
            // and no energy ball is in the scene.
            bool charging = v == Vector2.zero && boss.HP < 40 && Named("EnergyBullet(Clone)") == null;
            // It turns back at walls from the first one on, and keeps still through the charge after a hit.
            resting = v.x == 0 && !charging ? resting + 1 : 0;
            Assert.True(resting < 30);
            if (firstHit < 0 && boss.HP < 40) firstHit = Time.time;
            // Between 0.5 s and 0.6 s after the first hit, the boss must be standing completely
            // still.
            if (firstHit > 0 && Time.time - firstHit > 0.5f && Time.time - firstHit < 0.6f) Assert.Equal(Vector2.zero, v);
            if (!drawing && charging)
            {
                // This is the corner 1.6 diagonally from the boss on the player's side. For
                // example, with the boss at (30, 0) and the player at (27, 2), the corner is
                // (28.4, 1.6).
                var corner = b + new Vector3(p.x < b.x ? -1.6f : 1.6f, p.y < b.y ? -1.6f : 1.6f);
                // Drawing starts only from within 0.3 of that corner and with more than 60 energy;
                // otherwise the player keeps steering toward it.
                if ((corner - p).magnitude < 0.3f && Player.KakomiEnergy > 60)
                {
                    s.Do("hold KakomiButton");
                    drawing = around = true;
                    start = p;
                    hp = Player.HP;
                }
                else Steer(s, corner);
            }
            else if (around)
            {
                // far is start mirrored through the boss, the opposite corner. For example, with
                // start (28.4, 1.6) and the boss at (30, 0), far is (31.6, -1.6). The player first
                // moves vertically along start.x to far's height, then across to far, so the two
                // legs enclose the boss.
                var far = 2 * b - start;
                // The button is let go on reaching far, when energy falls below 5, or on any HP
                // loss since the drawing began.
                if ((far - p).magnitude < 0.3f || Player.KakomiEnergy < 5 || Player.HP < hp)
                {
                    s.Do("release KakomiButton");
                    drawing = around = false;
                }
                else Steer(s, System.Math.Abs(p.y - far.y) > 0.3f ? new Vector3(start.x, far.y) : far);
            }
            else if (!drawing)
            {
                // above is a point 3.6 over the boss. Drawing starts within 0.6 of it, with energy
                // above 90, and only if more than 6 units remain before the wall the boss is
                // heading for. For example, a boss at x = 30 moving right has 39 - 30 = 9 left.
                // Below b.y + 3.4, the player first goes 4.4 out to the side at height b.y + 3.8,
                // so it does not cross the boss to get above it.
                var above = new Vector3(b.x, b.y + 3.6f);
                if ((above - p).magnitude < 0.6f && Player.KakomiEnergy > 90 && (v.x > 0 ? 39 - b.x : b.x - 21) > 6)
                {
                    s.Do("hold KakomiButton");
                    // A still boss counts as moving right.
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
                // The rectangle is closed once start and the player lie more than 0.9 past the
                // boss on opposite sides, start is over 1 above it and the player is over 1.2
                // below it. It is also closed on low energy or any HP loss. Otherwise the player
                // first goes 3.9 past the boss toward side at start's height, then down to 1.6
                // below the boss.
                s.Do("release KakomiButton");
                drawing = false;
            }
            else Steer(s, (p.x - b.x) * side < 3.5f ? new Vector3(b.x + 3.9f * side, start.y) : new Vector3(b.x + 3.9f * side, b.y - 1.6f));
        }
        // After the boss falls, the stage reaches LevelClear within 150 frames, and a Return 200
        // frames later loads Stage2.
        s.Do("wait 150");
        Assert.Equal(GameState.LevelClear, Find<StageManager>().StateOfGame);
        s.Do("wait 200", "press Return", "wait 1");
        Assert.Equal("Stage2", Scene);
    }

    [Fact]
    public void WallsStopThePlayerAndABarrierBlockHoldsEnemiesBackWhileItStands()
    {
        var s = Walk(new Session().Do("click Start", "wait 5"), "Vertical 1", 200);
        // Holding up for 200 frames stops the player at y = 11, checked to two decimal places.
        Assert.Equal(11, Player.transform.position.y, 2);

        // In Stage2 the Amebas hop toward the player from the lower left; a block is drawn in their way.
        s.Load("Stage2").Do("axis Horizontal -1", "axis Vertical -1", "wait 27", "axis Horizontal 0", "wait 12", "axis Vertical 0");
        // This block lies between the Amebas and the player.
        s = Draw(s, "Vertical 1", 26, "Horizontal -1", 26);
        s = Walk(s, "Horizontal 1", 28).Do("wait 120");
        // While the block stands, every Ameba stays below y = -4.6. Once it decays 150 frames
        // later, they have all moved above -4.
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
        // At first the enemy moves up and to the right. After 60 frames both velocity components
        // have flipped sign, while the speed stays 5 to two decimal places.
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
        // 220 frames later the ship is more than 2 units to the player's left, and the player
        // still has its full 100 HP.
        Assert.True(ship.transform.position.x < Player.transform.position.x - 2);
        Assert.Equal(100, Player.HP);
    }

    [Fact]
    public void TheMonsterHouseShutsItsWallsUntilItsEnemiesAreBeaten()
    {
        var s = Walk(new Session().Do("click Start", "wait 5"), "Vertical -1", 63);
        s = Walk(s, "Horizontal -1", 40);
        // Inside the house, exactly four active objects tagged Field are walls, parented to
        // MonsterHouse.
        Assert.Equal(4, Engine.SceneObjects.Count(o => o.activeInHierarchy && o.tag == "Field" && o.transform.parent?.name == "MonsterHouse"));

        // A player sweeps the house from the corner farthest from an enemy (waiting for a chaser to come
        // near first) and lets go as soon as that enemy lies inside the rectangle.
        float minX = -9, maxX = -3, minY = -11, maxY = -6;
        // Each round encloses one enemy, with at most 12 rounds. The loop ends early once no
        // ground enemy is left in the house.
        for (int round = 0; round < 12; round++)
        {
            // Only active, non-Air enemies inside the house are considered. Ordering by the bool
            // puts every enemy without RefrectWalkEnemy first, because false sorts before true.
            var target = Engine.SceneObjects.Where(o => o.activeInHierarchy && o.tag == "Enemy" && o.transform.parent?.name == "MonsterHouse"
                && o.layer != LayerMask.NameToLayer("Air")).OrderBy(o => o.GetComponent<RefrectWalkEnemy>() != null).FirstOrDefault();
            if (target == null) break;
            var t = target.transform.position;
            // These are the house's four corners. The one farthest from the target is chosen, so
            // the rectangle drawn from it spans the target.
            var corner = new[] { new Vector3(minX, minY), new Vector3(minX, maxY), new Vector3(maxX, minY), new Vector3(maxX, maxY) }
                .OrderByDescending(k => (k - t).magnitude).First();
            // The player steers for up to 60 calls, stopping within 0.2 of the corner.
            for (int i = 0; i < 60 && (Player.transform.position - corner).magnitude > 0.2f; i++) Steer(s, corner);
            s.Do("axis Horizontal 0", "axis Vertical 0");
            // A FollowEnemy comes to the player, so the test waits up to 90 frames for it to come
            // within 1.7 before drawing.
            for (int i = 0; i < 90 && target.GetComponent<FollowEnemy>() != null && (target.transform.position - Player.transform.position).magnitude > 1.7f; i++)
                s.Do("wait 1");
            var p0 = Player.transform.position;
            // The first leg runs horizontally to the house's opposite x; the second runs
            // vertically to the house's opposite y.
            var first = new Vector3(corner.x == minX ? maxX : minX, p0.y);
            s.Do("hold KakomiButton");
            foreach (var leg in new[] { first, new Vector3(first.x, corner.y == minY ? maxY : minY) })
                for (int i = 0; i < 60 && (Player.transform.position - leg).magnitude > 0.15f; i++)
                {
                    Vector3 q = Player.transform.position, e = target.transform.position;
                    // The player stops early once the target lies strictly between p0 and the
                    // current position on both axes, with more than 0.9 clearance from each edge.
                    if ((e.x - p0.x) * (e.x - q.x) < 0 && (e.y - p0.y) * (e.y - q.y) < 0 && System.Math.Min(System.Math.Abs(e.x - p0.x), System.Math.Abs(e.x - q.x)) > 0.9f
                        && System.Math.Min(System.Math.Abs(e.y - p0.y), System.Math.Abs(e.y - q.y)) > 0.9f) break;
                    Steer(s, leg);
                }
            s.Do("axis Horizontal 0", "axis Vertical 0", "release KakomiButton", "wait 5");
        }
        // With every enemy beaten, the house is removed and exactly two WallTop objects remain.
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
        Assert.Contains("enemy BounceBall(Clone) at ", Game.Show());
        s.Do("wait 85", "axis Horizontal 1", "axis Vertical -1", "wait 14", "axis Vertical 0", "wait 1", "axis Horizontal 0");
        s = Draw(s, "Vertical 1", 30, "Horizontal -1", 15);
        var kurobee = Find<Kurobee>().GetComponent<SpriteRenderer>();
        // Twenty Steer calls bring the player level with Kurobee. Only the vertical axis needs
        // clearing afterwards, because the horizontal offset is zero.
        for (int i = 0; i < 20; i++) Steer(s, new Vector3(Player.transform.position.x, kurobee.transform.position.y));
        s.Do("axis Vertical 0");
        int frames = 0;
        while (kurobee.color != Color.blue && frames++ < 300) s.Do("wait 1");
        Assert.Contains("sound: katanaClash1", s.Lines);
        Assert.Equal(Color.blue, kurobee.color);
        // The Spark keeps its lane, clear of the house's walls, and keeps running along it.
        var spark = Named("Spark").transform;
        float y = spark.position.y;
        s.Do("wait 30");
        // Over 30 frames the Spark's x stays exactly 17 while its y changes.
        Assert.Equal(17, spark.position.x);
        Assert.NotEqual(y, spark.position.y);
    }

    [Fact]
    public void AKidnappedEnemyKnocksAFlyingOneDown()
    {
        var s = new Session().Load("Stage3").Do("wait 5");
        var drone = Named("Drone");
        s = Draw(s, "Horizontal 1", 45, "Vertical 1", 45);
        s.Do("wait 30");
        Assert.Contains("sound: punchhigh1", s.Lines);
        // A gravity scale above 0 after the punch sound shows the Drone has been knocked out of
        // the air.
        Assert.True(drone.GetComponent<Rigidbody2D>().gravityScale > 0);
    }

    [Fact]
    public void ComboCountsUpToItsCapWithABonusAndRunsOut()
    {
        var s = new Session().Do("click Start", "wait 5");
        var stage = Find<StageManager>();
        // The two calls give 2420 points and a 42 combo. The texts are read one frame later.
        stage.AddPointToScore(10, 2);
        stage.AddPointToScore(10, 40);
        s.Do("wait 1");
        Assert.Equal("Score:2420", Find<Text>("Score").text);
        Assert.Equal("42Combo", Find<Text>("Combo").text);
        // With nothing more scored, the combo reads 0 after 560 frames.
        s.Do("wait 560");
        Assert.Equal("0Combo", Find<Text>("Combo").text);
    }

    [Fact]
    public void AnEnemyOnTheLineIsLeftOutAndNoBlockIsMade()
    {
        var s = Draw(new Session().Do("click Start", "wait 5"), "Vertical 1", 45, "Horizontal 1", 23);
        // An enemy on the outline is not enclosed. Nothing inside means no block either, and this
        // enemy's HP reads 0.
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
        // The expected total is split in the test as 10 for the point added, 9900 for the time
        // left after 30 frames and 100 for the combo.
        Assert.Equal(10 + 9900 + 100, Data.score);
    }

    /// <summary>
    /// The least room, over the next 0.8 s, between the player moving along dir and each hazard. Bullets fly
    /// straight, missiles turn toward the player; both end at the field's edge and at barrier blocks.
    /// </summary>
    static float Room(Vector3 p, Vector3 dir, List<(Vector3 at, Vector3 velocity, float reach, bool homing)> hazards, List<Bounds> blocks)
    {
        // If there are no hazards, float.MaxValue is returned. That is always at least the
        // threshold of 1 that callers use, so the player moves freely.
        float least = float.MaxValue;
        foreach (var h in hazards)
        {
            Vector3 m = h.at, v = h.velocity;
            // The simulation takes 40 steps of 0.02 s, covering 0.8 s.
            for (int k = 1; k <= 40; k++)
            {
                // The player is assumed to move 8.5 units per second. At k = 40 it is 6.8 units
                // along dir, then clamped to the field, x 21–39 and y -9–9.
                var q = p + dir * 8.5f * 0.02f * k;
                q = new Vector3(System.Math.Clamp(q.x, 21f, 39f), System.Math.Clamp(q.y, -9f, 9f));
                if (h.homing && v.magnitude > 0.1f)
                {
                    var want = q - m;
                    float turn = System.Math.Min(Vector3.Angle(v, want), 2f);
                    // The sign of the cross product's z picks the turning direction toward the
                    // player, and each step turns by at most 2 degrees.
                    v = Quaternion.AngleAxis(v.x * want.y - v.y * want.x >= 0 ? turn : -turn, Vector3.forward) * v;
                }
                m += v * 0.02f;
                // A hazard stops counting once it is more than 9 from (30, 0) on either axis, or
                // within 0.5 of a block's bounds.
                if (System.Math.Abs(m.x - 30) > 9 || System.Math.Abs(m.y) > 9
                    || blocks.Any(b => m.x > b.min.x - 0.5f && m.x < b.max.x + 0.5f && m.y > b.min.y - 0.5f && m.y < b.max.y + 0.5f)) break;
                // Room is the distance minus the hazard's reach. For example, a still hazard 3
                // away with reach 1.3 leaves 1.7.
                least = System.Math.Min(least, (q - m).magnitude - h.reach);
            }
        }
        return least;
    }

    [Fact]
    public void BombsTrappedUnderTheAttackShipTakeItsThreeHitsAndAKeyOpensTheEndRoll()
    {
        var s = new Session().Do("press P", "press U", "press R", "press O", "press S", "press E", "wait 5", "axis Horizontal 1");
        // The test waits up to 30 frames for the K32 sound, then holds right for 12 more.
        for (int i = 0; i < 30 && !s.Lines.Contains("sound: K32"); i++) s.Do("wait 1");
        Assert.Contains("sound: K32", s.Lines);
        s.Do("wait 1");
        // The ship is beaten only by what rises from under its shadow, and it fires from that shadow. A player
        // dodges while it sweeps; during its bombing run, waits by a bomb near where the ship comes back to,
        // and encloses that bomb as the shadow comes over it; while it hovers still, keeps a barrier block
        // over the shadow so that its shots end in the block, drawing a new block around the last one.
        var ship = Find<AttackShip>().gameObject;
        // The ship's first child is taken as its shadow, and its starting position is home.
        var shadow = Engine.SceneObjects.First(o => o.transform.parent == ship.transform).transform;
        Vector3 home = shadow.position, last = home;
        s.Do("wait 12", "axis Horizontal 0");
        // Records the loop frame at which each bomb is first seen on the Enemy layer. Ages
        // measured from it decide when a bomb counts as a hazard.
        var landed = new Dictionary<GameObject, int>();
        int enemyLayer = LayerMask.NameToLayer("Enemy"), stillFor = 0;
        string plan = "dodge";
        Vector3 a = default, b = default, c = default;
        GameObject bomb = null;
        bool passed = false;
        var stage = Find<StageManager>();
        // frame counts up in steps of 2, to at most 6000.
        for (int frame = 0; frame < 6000 && stage.StateOfGame != GameState.LevelClear; frame += 2)
        {
            Assert.True(Player.HP > 0);
            Vector3 p = Player.transform.position, at = shadow.position;
            // Counts consecutive steps in which the shadow moved less than 0.01.
            stillFor = (at - last).magnitude < 0.01f ? stillFor + 1 : 0;
            last = at;
            var live = Engine.SceneObjects.Where(o => o.activeInHierarchy).ToList();
            foreach (var o in live.Where(o => o.GetComponent<Bomb>() != null && o.layer == enemyLayer && !landed.ContainsKey(o))) landed[o] = frame;
            var blocks = live.Where(o => o.GetComponent<BarrierBlock>() != null).ToList();
            var blockBounds = blocks.Select(o => o.GetComponent<Collider2D>().bounds).ToList();
            // Hazards are enemy bullets (reach 1.3, homing if they carry Missile), bombs landed
            // over 500 frames ago (reach 2.6) and explosions (reach 2.2).
            var hazards = live.Where(o => o.GetComponent<EnemyBullet>() != null && o.layer == enemyLayer)
                .Select(o => (o.transform.position, (Vector3)o.GetComponent<Rigidbody2D>().velocity, 1.3f, o.GetComponent<Missile>() != null))
                .Concat(live.Where(o => landed.ContainsKey(o) && frame - landed[o] > 500).Select(o => (o.transform.position, Vector3.zero, 2.6f, false)))
                .Concat(live.Where(o => o.GetComponent<BombExplosion>() != null).Select(o => (o.transform.position, Vector3.zero, 2.2f, false))).ToList();
            // A point is unsafe within 2.4 of an explosion, or within 2.5 of a bomb landed over
            // 430 frames ago.
            bool Danger(Vector3 q) => live.Any(o => o.GetComponent<BombExplosion>() != null && (o.transform.position - q).magnitude < 2.4f
                || landed.ContainsKey(o) && frame - landed[o] > 430 && (o.transform.position - q).magnitude < 2.5f);
            bool bombing = live.Any(o => o.GetComponent<BombingShip>() != null);

            // Once the shadow is more than 2 right of home and energy exceeds 95, the test picks
            // the landed bomb nearest home that is within 2.2 of home and under 300 frames old.
            if (plan == "dodge" && at.x > home.x + 2 && Player.KakomiEnergy > 95)
            {
                bomb = live.Where(o => landed.ContainsKey(o) && o.layer == enemyLayer && frame - landed[o] < 300 && (o.transform.position - home).magnitude < 2.2f)
                    .OrderBy(o => (o.transform.position - home).magnitude).FirstOrDefault();
                if (bomb != null)
                {
                    var t = bomb.transform.position;
                    // The points outline a 2.6-wide square around the bomb, starting on the side
                    // facing y = 0. For example, a bomb at (30, 2) gives a = (28.7, 0.7), b =
                    // (31.3, 0.7) and c = (31.3, 3.3).
                    a = t + new Vector3(-1.3f, t.y > 0 ? -1.3f : 1.3f);
                    b = new Vector3(t.x + 1.3f, a.y);
                    c = new Vector3(t.x + 1.3f, 2 * t.y - a.y);
                    plan = "trap";
                }
            }
            // A block is drawn while the shadow has stayed at home for more than 8 steps, no
            // bombing ship is present and energy exceeds 45.
            if (plan == "dodge" && stillFor > 8 && !bombing && (at - home).magnitude < 0.3f && Player.KakomiEnergy > 45)
            {
                var near = blocks.Where(o => Gap(o.GetComponent<Collider2D>().bounds, at) < 0.45f).ToList();
                var nearBounds = near.Select(o => o.GetComponent<Collider2D>().bounds).ToList();
                // A new block is made only if no block lies within 0.45 of the shadow, or if the
                // highest green channel among those nearby is below 0.8.
                if (near.Count == 0 || near.Max(o => o.GetComponent<SpriteRenderer>().color.g) < 0.8f)
                {
                    // The box extends at least 0.55 left, 1.2 right and 1.2 up and down, and grows
                    // to cover nearby blocks with 0.55 to spare. DefaultIfEmpty yields 0 when
                    // there are none.
                    float left = System.Math.Max(0.55f, nearBounds.Select(n => at.x - n.min.x + 0.55f).DefaultIfEmpty().Max());
                    float right = System.Math.Max(1.2f, nearBounds.Select(n => n.max.x - at.x + 0.55f).DefaultIfEmpty().Max());
                    float half = System.Math.Max(1.2f, nearBounds.Select(n => System.Math.Max(n.max.y - at.y, at.y - n.min.y) + 0.55f).DefaultIfEmpty().Max());
                    // Of the ways round, the nearest start that keeps clear of bombs about to go off.
                    var corners = new[] { new Vector3(-left, -half), new Vector3(right, -half), new Vector3(right, half), new Vector3(-left, half) }.Select(v => at + v).ToList();
                    // Each of the eight ways starts at corners[i / 2], goes to a neighbouring
                    // corner (+1, or +3 when i is odd) and ends at the opposite corner. For
                    // example, i = 3 gives corners 1, 0, 3. Ways with any danger at a corner or a
                    // leg midpoint are dropped, and the nearest start wins.
                    var way = Enumerable.Range(0, 8).Select(i => (a: corners[i / 2], b: corners[(i / 2 + 1 + i % 2 * 2) % 4], c: corners[(i / 2 + 2) % 4]))
                        .Where(w => !new[] { w.a, w.b, w.c, (w.a + w.b) / 2, (w.b + w.c) / 2 }.Any(Danger)).OrderBy(w => (w.a - p).magnitude).ToList();
                    if (way.Count > 0)
                    {
                        (a, b, c) = way[0];
                        plan = "block";
                    }
                }
            }

            // The player steers to a. A trap waits until no bombing ship is present and the shadow
            // is within 4 of the bomb. continue skips the dodging below.
            if (plan == "block" || plan == "trap" && !bombing && (at - bomb.transform.position).magnitude < 4)
            {
                if ((p - a).magnitude < 0.2f)
                {
                    s.Do("hold KakomiButton");
                    plan = plan == "block" ? "drawing block" : "drawing trap";
                    passed = false;
                }
                else Steer(s, a);
                continue;
            }
            if (plan.StartsWith("drawing"))
            {
                // passed latches once b is reached, so steering switches from b to c.
                passed |= (p - b).magnitude < 0.2f;
                // A trap closes only when the shadow is also within 2 of the bomb. Energy below 8
                // ends either drawing early.
                bool done = (p - c).magnitude < 0.2f && (plan == "drawing block" || (at - bomb.transform.position).magnitude < 2);
                if (done || Player.KakomiEnergy < 8)
                {
                    s.Do("axis Horizontal 0", "axis Vertical 0", "release KakomiButton");
                    plan = "dodge";
                }
                else Steer(s, passed ? c : b);
                continue;
            }

            // While waiting for a trap the goal is a. While the shadow is still, the player holds
            // position. Otherwise the player heads for x = 38.9 on the opposite side of y = 0 from
            // the shadow.
            var goal = plan == "trap" ? a : stillFor > 8 ? p : new Vector3(38.9f, at.y > 0 ? -6 : 6);
            var toGoal = goal - p;
            var want = toGoal.magnitude < 0.2f ? Vector3.zero : toGoal.normalized;
            // With room of at least 1 along the wanted line, the player goes straight there,
            // easing in through Steer for the last unit.
            if (Room(p, want, hazards, blockBounds) >= 1)
            {
                if (toGoal.magnitude < 1) Steer(s, goal);
                else s.Do($"axis Horizontal {want.x}", $"axis Vertical {want.y}");
                continue;
            }
            // Otherwise the test scores 16 headings 22.5° apart, plus standing still. The score is
            // room capped at 2, minus 0.1 per unit of difference from the wanted direction, minus
            // 0.4 if 4 units along the heading would reach beyond |y| = 7.5.
            var dir = Enumerable.Range(0, 16).Select(k => new Vector3((float)System.Math.Cos(k * System.Math.PI / 8), (float)System.Math.Sin(k * System.Math.PI / 8)))
                .Append(Vector3.zero).OrderByDescending(d => System.Math.Min(Room(p, d, hazards, blockBounds), 2f) - (d - want).magnitude * 0.1f
                    - (System.Math.Abs(p.y + d.y * 4) > 7.5f ? 0.4f : 0)).First();
            s.Do($"axis Horizontal {dir.x}", $"axis Vertical {dir.y}");
        }
        Assert.Equal(GameState.LevelClear, stage.StateOfGame);
        // KClear must have played exactly twice, and a Return 200 frames later loads EndRoll.
        Assert.Equal(2, s.Lines.Count(l => l == "sound: KClear"));
        s.Do("axis Horizontal 0", "axis Vertical 0", "wait 200", "press Return", "wait 1");
        Assert.Equal("EndRoll", Scene);
    }

    /// <summary>How far a point lies outside a box.</summary>
    static float Gap(Bounds box, Vector3 q) =>
        new Vector2(System.Math.Max(0, System.Math.Max(box.min.x - q.x, q.x - box.max.x)), System.Math.Max(0, System.Math.Max(box.min.y - q.y, q.y - box.max.y))).magnitude;
}
