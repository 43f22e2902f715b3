// The stage scenes: the player with its line and barrier-block prefabs, the camera, the HUD, the
// stage manager, walls, checkpoints, items, enemies, a monster house and a boss house, each with the
// prefabs and values its scripts' serialized fields name.
using System;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// Each stage's builder is handed the scene it passes to StageManager as nextScenePath: Stage1
    /// leads to Stage2, then Stage3, then EndRoll. Stage3Ver2 also leads to EndRoll.
    /// </summary>
    static void RegisterStages()
    {
        Engine.RegisterScene("Stage1", () => Stage("Stage2", Stage1));
        Engine.RegisterScene("Stage2", () => Stage("Stage3", Stage2));
        Engine.RegisterScene("Stage3", () => Stage("EndRoll", Stage3));
        Engine.RegisterScene("Stage3Ver2", () => Stage("EndRoll", Stage3Ver2));
    }

    /// <summary>An object with a sprite, a collider and, unless static, a rigidbody without gravity.</summary>
    static GameObject Body(string name, float x, float y, Transform parent = null, string tag = null, float width = 1, float height = 1,
        bool trigger = false, bool rigid = true, bool circle = false)
    {
        // The object keeps the tag and world position it is given.
        var go = Obj(name, parent, tag, x, y);
        go.AddComponent<SpriteRenderer>();
        Collider2D col;
        // The circle's radius is half the width, so the default width of 1 gives a diameter of 1,
        // the same span as the 1 by 1 box.
        if (circle) col = Add<CircleCollider2D>(go, ("radius", width / 2));
        else col = Add<BoxCollider2D>(go, ("size", new Vector2(width, height)));
        col.isTrigger = trigger;
        if (rigid)
        {
            var rb = go.AddComponent<Rigidbody2D>();
            rb.gravityScale = 0;
            rb.freezeRotation = true;
        }
        return go;
    }

    static GameObject Enemy<T>(string name, float x, float y, Transform parent = null, params (string, object)[] fields) where T : EnemyBase
    {
        // Every enemy is a circle tagged Enemy on the Enemy layer. The Animator is added before T,
        // so it already exists when T is added.
        var go = Body(name, x, y, parent, "Enemy", circle: true);
        go.layer = LayerMask.NameToLayer("Enemy");
        go.AddComponent<Animator>();
        Add<T>(go, fields);
        return go;
    }

    /// <summary>Gives the object's collider the material of a body that keeps its speed when it bounces.</summary>
    static GameObject Bouncy(GameObject go)
    {
        // Each call makes its own material with bounciness 1, so the body rebounds at full speed.
        go.GetComponent<Collider2D>().sharedMaterial = new PhysicsMaterial2D { bounciness = 1 };
        return go;
    }

    /// <summary>Gives a body that is pushed and never slows itself the drag its prefab carries.</summary>
    static GameObject Drag(GameObject go, float drag)
    {
        // Needs a Rigidbody2D, so use it only on bodies built with rigid left true.
        go.GetComponent<Rigidbody2D>().drag = drag;
        return go;
    }

    /// <summary>
    /// The enemy is built at the origin with no parent, then marked as a prefab.
    /// </summary>
    static GameObject EnemyPrefab<T>(string name, params (string, object)[] fields) where T : EnemyBase =>
        Prefab(Enemy<T>(name, 0, 0, null, fields));

    /// <summary>
    /// An effect has a sprite and ExplosionAnime but no collider, and is always marked as a prefab.
    /// </summary>
    static GameObject Effect(string name)
    {
        var go = Obj(name);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<ExplosionAnime>();
        return Prefab(go);
    }

    static GameObject Item<T>(string name, float x, float y, params (string, object)[] fields) where T : Component
    {
        // Items are static triggers tagged Item.
        var go = Body(name, x, y, null, "Item", trigger: true, rigid: false);
        Add<T>(go, fields);
        return go;
    }

    static void Walls(float left, float right, float bottom, float top, Transform parent = null)
    {
        // Each wall is 1 thick and centred on its edge. Walls(-12, 40, -12, 12) puts the top wall
        // at (14, 12), 52 wide, and the left wall at (-12, 0), 24 tall.
        Body("WallTop", (left + right) / 2, top, parent, "Field", right - left, 1, rigid: false);
        Body("WallBottom", (left + right) / 2, bottom, parent, "Field", right - left, 1, rigid: false);
        Body("WallLeft", left, (bottom + top) / 2, parent, "Field", 1, top - bottom, rigid: false);
        Body("WallRight", right, (bottom + top) / 2, parent, "Field", 1, top - bottom, rigid: false);
    }

    static void CheckPoint(int number, float x, float y)
    {
        // The checkpoint is a static 2 by 2 trigger. Its CheckPointKun is a separate sprite
        // object, marked as a prefab.
        var point = Body("CheckPoint" + number, x, y, null, "CheckPoint", 2, 2, trigger: true, rigid: false);
        var kun = Obj("CheckPointKun");
        kun.AddComponent<SpriteRenderer>();
        Add<CheckPoint>(point, ("CheckPointNumber", number), ("checkPointKun", Prefab(kun)));
    }

    static GameObject Bullet<T>(string name) where T : EnemyBullet => EnemyPrefab<T>(name);

    static GameObject BombPrefab<T>(string name, float firstHight) where T : Bomb
    {
        // With width 3 the explosion is a trigger circle of radius 1.5 tagged Explosion. The bomb
        // prefab gets it as a prefab along with its starting height.
        var explosion = Body("BombExplosion", 0, 0, null, "Explosion", 3, trigger: true, rigid: false, circle: true);
        explosion.AddComponent<BombExplosion>();
        return EnemyPrefab<T>(name, ("firstHight", firstHight), ("bombExplosion", Prefab(explosion)));
    }

    /// <summary>A house whose box reveals its children when the player enters: its walls, just outside the box, and its enemies.</summary>
    static GameObject House<T>(string name, float x, float y, float size) where T : MonsterHouse
    {
        // The house itself is an untagged static trigger of size by size.
        var house = Body(name, x, y, null, null, size, size, trigger: true, rigid: false);
        // The walls stand 2 beyond the box's edge. For size 4, wall is 4 and the box edge is at 2;
        // for the boss's size 16, wall is 10, so a house at x 30 has walls at x 20 and 40.
        float wall = size / 2 + 2;
        Walls(x - wall, x + wall, y - wall, y + wall, house.transform);
        // Each house gets an AppearParticle effect prefab of its own.
        Add<T>(house, ("appearParticle", Effect("AppearParticle")));
        return house;
    }

    static GameObject BossHouse<TStarter>(float x, float y, Func<Transform, GameObject> boss) where TStarter : Component
    {
        // The camera fix point is placed at the house's centre but not parented to it.
        var house = House<BossHouse>("BossHouse", x, y, 16);
        house.AddComponent<TStarter>();
        Engine.Set(house.GetComponent<BossHouse>(), "cameraFixPoint", Obj("CameraFixPoint", null, null, x, y));
        // The callback receives the house's transform, so the boss is created as a child of the
        // house.
        Engine.Set(house.GetComponent<BossHouse>(), "boss", boss(house.transform));
        return house;
    }

    /// <summary>A player with its line and barrier-block prefabs and its two AudioSources.</summary>
    static GameObject PlayerObject<T>(string name, float x, float y, params (string, object)[] fields) where T : Player
    {
        var line = Obj("Line");
        line.AddComponent<LineRenderer>();
        // The barrier block is a static 1 by 1 box tagged BarrierBlock. It is built only to serve
        // as a prefab.
        var block = Body("BarrierBlock", 0, 0, null, "BarrierBlock", rigid: false);
        block.AddComponent<BarrierBlock>();
        block.AddComponent<AdjustBlockTexture>();
        var player = Body(name, x, y, null, "Player", circle: true);
        player.layer = LayerMask.NameToLayer("Player");
        player.AddComponent<Animator>();
        // Both AudioSources are added to the player object itself, one for each field.
        var script = Add<T>(player, ("linePrefab", Prefab(line)), ("blockPrefab", Prefab(block)), ("damageFont", new Font()),
            ("drawingSEsourse", player.AddComponent<AudioSource>()), ("energyAlarmSESourse", player.AddComponent<AudioSource>()));
        // Extra fields are set after the defaults above, so a caller can add fields such as
        // playerNum or set a default field again.
        foreach (var (field, value) in fields) Engine.Set(script, field, value);
        return player;
    }

    static void Stage(string nextScene, Action content)
    {
        Managers();
        // The camera's position is never set, so it starts at the origin.
        var camera = Obj("Main Camera", null, "MainCamera").AddComponent<Camera>();
        // A plain RectTransform object tagged DamageCanvas; no Canvas component is added.
        UI("DamageCanvas").tag = "DamageCanvas";

        // In every stage the player starts at the origin.
        PlayerObject<Player>("Player", 0, 0);

        var image = Obj("GameOverImage");
        image.AddComponent<SpriteRenderer>();
        var clear = Obj("StageClearImage");
        clear.AddComponent<SpriteRenderer>();
        // StageManager gets the game-over and stage-clear images as prefabs, the next scene's name
        // and the camera.
        Add<StageManager>(Obj("StageManager", null, "StageManager"), ("gameOverImage", Prefab(image)),
            ("stageClearImage", Prefab(clear)), ("nextScenePath", nextScene), ("mainCamera", camera));

        var hud = Canvas("HUD").transform;
        // Each HUD widget is created under the HUD canvas as it is assigned to its field.
        Add<GUIManager>(Obj("GUIManager", null, "GUIManager"), ("scoreText", Text("Score", hud)), ("pauseText", Text("Pause", hud)),
            ("hpBar", Slider("HPBar", hud)), ("energyBar", Slider("EnergyBar", hud)), ("comboCount", Text("Combo", hud)),
            ("comboTimeLeftGage", Slider("ComboTime", hud)), ("gotPointText", Text("GotPoint", hud)),
            ("hpText", Text("HP", hud)), ("energyText", Text("Energy", hud)), ("timerText", Text("Time", hud)));
        Obj("CharactorSorter").AddComponent<CharactorSorter>();
        // The stage's own content is built after the shared objects.
        content();
    }

    static void Stage1()
    {
        Obj("BGM").AddComponent<Stage1Starter>();
        Walls(-12, 40, -12, 12);
        CheckPoint(0, 0, -5);
        // These two items are built in the scene at the origin and are marked as prefabs when they
        // are handed to the enemies as drops.
        var lifeUp = Item<LifeUp>("LifeUp", 0, 0);
        var maxLifeUp = Item<MaxLifeUp>("MaxLifeUp", 0, 0);
        Enemy<RandomWalkEnemy>("RandomWalkEnemy", 3, 3, null, ("normalDropItem", new[] { Prefab(lifeUp) }));
        Item<EnergyUp>("EnergyUp", -4, 0, ("cureValue", 30));
        Enemy<Syatiku>("Syatiku", 18, 8);
        // The Salaryman's drop list holds the MaxLifeUp prefab and a null entry.
        Enemy<Salaryman>("Salaryman", 20, -8, null, ("idouflame", 60), ("normalDropItem", new[] { Prefab(maxLifeUp), null }));
        Enemy<Ushi>("Ushi", 10, 9, null, ("idouflame", 60));
        Enemy<Dog>("Dog", -8, 9, null, ("waitflame", 60));

        // A size-4 house at (-6, -9) has walls at x -10 and -2 and at y -13 and -5; its two
        // enemies are children placed inside it.
        var house = House<MonsterHouse>("MonsterHouse", -6, -9, 4).transform;
        Enemy<FollowEnemy>("FollowEnemy", -7, -9, house);
        // The wall walker starts along (1, 1), and its bouncy material makes it rebound at full
        // speed.
        Bouncy(Enemy<RefrectWalkEnemy>("RefrectWalkEnemy", -6, -10, house, ("firstDir", new Vector2(1, 1))));

        BossHouse<Stage1BossBGMStarter>(30, 0, parent =>
        {
            // The energy bullet is built as an enemy and marked as a prefab, then its collider is
            // made a trigger.
            var energyBullet = Prefab(Enemy<EnergyBullet>("EnergyBullet", 0, 0));
            energyBullet.GetComponent<Collider2D>().isTrigger = true;
            // The boss is placed at (30, 2), inside the boss house centred at (30, 0).
            return Enemy<SuperSyatiku>("SuperSyatiku", 30, 2, parent, ("energyBullet", energyBullet),
                ("missle", Missile<Missile>("Missile")), ("normalBullet", Bullet<EnemyBullet>("EnemyBullet")),
                ("appearParticle", Effect("AppearParticle")), ("isouSpeed", 2f));
        });
    }

    /// <summary>
    /// Each missile prefab comes with an Explosion effect of its own.
    /// </summary>
    static GameObject Missile<T>(string name) where T : Missile => EnemyPrefab<T>(name, ("explosion", Effect("Explosion")));

    static void Stage2()
    {
        Obj("BGM").AddComponent<Stage2BGMStarter>();
        Walls(-12, 40, -12, 12);
        CheckPoint(0, 0, -5);
        // One bullet prefab is shared by the ShootEnemy, the DanmakuShooter, the Tank and the
        // SubMarine.
        var bullet = Bullet<EnemyBullet>("EnemyBullet");
        Enemy<ShootEnemy>("ShootEnemy", 16, 8, null, ("bullet", bullet));
        Enemy<Obachan>("Obachan", 18, -8, null, ("bullet", Bullet<Cabbage>("Cabbage")));
        Enemy<Yamaarasi>("Yamaarasi", -8, 9, null, ("bullet", Bullet<YamaarasiBullet>("YamaarasiBullet")));
        Enemy<DanmakuShooter>("DanmakuShooter", 22, 9, null, ("bullet", bullet));

        var tank = Enemy<Tank>("Tank", 10, -9, null, ("bullet", bullet));
        // The gun is a child of the tank at the tank's own world position (10, -9). Its Center
        // child sits at the same point, because Obj sets world positions.
        var houtou = Obj("TankHoutou", tank.transform, null, 10, -9);
        houtou.AddComponent<SpriteRenderer>();
        var particle = Obj("ShotParticle");
        particle.AddComponent<SpriteRenderer>();
        Add<TankHoutou>(houtou, ("center", Obj("Center", houtou.transform, null, 10, -9)), ("particle", Prefab(particle)));
        // The Tank gets its gun after the gun's TankHoutou exists.
        Engine.Set(tank.GetComponent<Tank>(), "houtou", houtou);

        // The set is tagged EnemySet at (-8, -8). Its two Amebas are children at (-8, -8) and (-7,
        // -8), each with drag 5.
        var amebas = Obj("AmabaSet", null, "EnemySet", -8, -8);
        amebas.AddComponent<AmabaSet>();
        Drag(Enemy<Ameba>("Ameba", -8, -8, amebas.transform), 5);
        Drag(Enemy<Ameba>("Ameba", -7, -8, amebas.transform), 5);

        var house = House<MonsterHouse>("MonsterHouse", 8, 4, 4).transform;
        Enemy<RectFollowEnemy>("RectFollowEnemy", 7, 3, house);
        Enemy<Syatiku>("Syatiku", 9, 5, house);

        BossHouse<Stage2BossBGMStarter>(30, 0, parent => Enemy<SubMarine>("SubMarine", 30, 2, parent,
            ("normalBullet", bullet), ("missle", Missile<NonFollowMissile>("NonFollowMissile"))));
    }

    static void Stage3()
    {
        Obj("BGM").AddComponent<Stage3BGMStarter>();
        Walls(-12, 40, -12, 12);
        CheckPoint(0, 0, -5);
        // One bomb prefab with a starting height of 3 is shared by both Drones and the
        // BombingShip.
        var bomb = BombPrefab<Bomb>("Bomb", 3f);
        Enemy<RandomWalkEnemy>("RandomWalkEnemy", 4, 2);
        // This Drone has moveSpeed 0, limitPlayerDistance 100 and drag 3.
        var drone = Drag(Enemy<Drone>("Drone", 4, 2, null, ("explosionEffect", Effect("Explosion")), ("bomb", bomb),
            ("moveSpeed", 0f), ("limitPlayerDistance", 100f)), 3);
        Drag(Enemy<Kurage>("Kurage", 16, 8), 2);
        // The Spark runs up and down at x 17, clear of the boss house's left wall at x 20.
        Enemy<Spark>("Spark", 17, -8, null, ("damage", 5));

        var ship = Drag(Enemy<BombingShip>("BombingShip", 26, -10, null, ("bomb", bomb)), 1);
        // The static 4 by 4 trigger at (14, -9) holds a reference to the ship at (26, -10).
        Add<BombingStartArea>(Body("BombingStartArea", 14, -9, null, null, 4, 4, trigger: true, rigid: false), ("bomberShip", ship));

        // Built as a scene Drone at the origin, it becomes a prefab only when Prefab(drones) hands
        // it to the boss.
        var drones = Drag(Enemy<Drone>("Drone", 0, 0, null, ("explosionEffect", Effect("Explosion")), ("bomb", bomb)), 3);
        BossHouse<Stage3BossBGMStarter>(30, 0, parent =>
        {
            var kidan = EnemyPrefab<Kurobe_Kidan>("Kurobe_Kidan");
            var barrier = EnemyPrefab<Kurobee_Barriar>("Kurobee_Barriar");
            // The ball gets a bouncy material, and the tag BounceBall replaces Enemy, so Show
            // still lists it by that tag.
            var bounceBall = Bouncy(EnemyPrefab<BounceBall>("BounceBall"));
            bounceBall.tag = "BounceBall";
            barrier.GetComponent<Collider2D>().isTrigger = true;
            return Enemy<Kurobee>("Kurobee", 30, 2, parent, ("barrier", barrier), ("normalBullet", Bullet<EnemyBullet>("EnemyBullet")),
                ("bounceBall", bounceBall), ("barrierBlockKiller", Bullet<BarriarBlockKiller>("BarriarBlockKiller")),
                ("kidan", kidan), ("appearEffect", Effect("AppearEffect")), ("drone", Prefab(drones)),
                ("kurage", Drag(EnemyPrefab<Kurage>("Kurage"), 2)), ("sakana", EnemyPrefab<FollowEnemy>("Sakana")), ("chargeAnime", new Sprite()));
        });
    }

    static void Stage3Ver2()
    {
        Obj("BGM").AddComponent<Stage3BGMStarter>();
        Walls(-12, 40, -12, 12);
        // The only checkpoint here is numbered 10 and stands at (20, 0).
        CheckPoint(10, 20, 0);
        // The AttackShip's shadow sweeps x 33.5..36, y -4..4. Its BombingShip sets out from the area's
        // left edge, so the first bombs lie where the returning ship's shadow passes over them. The ship flies
        // 4.5 above its shadow: a bomb trapped under the shadow starts outside the ship and rises into it.
        var moveArea = Body("AttackShipMoveArea", 34.75f, 0, null, null, 2.5f, 8, trigger: true, rigid: false);
        // The Bomb prefab's starting height is 3.
        var bomb = BombPrefab<Bomb>("Bomb", 3f);
        // The BombingShip exists only as a prefab, with a 10 bomb time limit, 1.5 spread and drag
        // 1, and is handed to the AttackShip.
        var bombingShip = Drag(EnemyPrefab<BombingShip>("BombingShip", ("bomb", bomb), ("bombTimeLimit", 10f), ("bombDisparsion", 1.5f)), 1);
        BossHouse<Stage3BossBGMStarter>(30, 0, parent =>
        {
            // The AttackShip is a child of the boss house at (34, 0), inside the house walls at x
            // 20..40.
            var ship = Drag(Enemy<AttackShip>("AttackShip", 34, 0, parent, ("moveArea", moveArea), ("moveSpeed", 2f), ("hightOfEnemy", 4.5f),
                ("bomb", bomb), ("missle", Missile<Missile>("Missile")), ("enemyBullet", Bullet<EnemyBullet>("EnemyBullet")),
                ("bombingShip", bombingShip), ("bombAnimation", Effect("ExplosionAnime"))), 1);
            // The ship is built as a circle of radius 0.5; a radius of 2 gives a diameter of 4,
            // matching the 4 by 4 sprite size set next.
            ship.GetComponent<CircleCollider2D>().radius = 2;
            ship.GetComponent<SpriteRenderer>().size = new Vector2(4, 4);
            return ship;
        });
    }
}
