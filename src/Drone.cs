/*
 * Flying bomber that first waits to be drawn by the main camera, then chases the player using its
 * shadow's position and drops a bomb at the shadow every 61 chasing updates. Drag changes with its
 * mode. A single heavy-drag step applies when the shadow first gets more than limitPlayerDistance
 * from the player. Lighter drag plus an extra pull applies while it stays that far, and normal
 * drag applies when close. A charge-attack drop adds explosions and free rotation, and after
 * landing the drone is destroyed 10 s later.
 */
using UnityEngine;
using System.Collections;

public class Drone : FlyingEnemyBase
{
    //プレイヤーからどれくらい離れたら離れるモードに入るか
    [SerializeField]
    float limitPlayerDistance = 2;

    //爆発エフェクト
    [SerializeField]
    GameObject explosionEffect;

    //ボムのゲームオブジェクト
    [SerializeField]
    GameObject bomb;

    //プレイヤーから離れすぎたかどうか
    bool isBreaking = false;

    //ドローンを通常時に動いているときの速度減少値
    float normalDragValue = 3f;

    //離れるモードが続いているときの阻力値
    float breakingDragValue = .5f;

    //離れるときに最初だけ適用されるすっごい大きい阻力値。
    float firstBreakDragValue = 10f;

    /// <summary>
    /// Drag set by DropStart for the fall; OnRanding later sets drag to 0.
    /// </summary>
    float dropDragValue = .5f;

    //ドローンの設置中の速度減少値
    float fieldDragValue = 2f;

    //描画されたかどうか
    bool isRenderedOnce = false;
    bool prevIsRendered = false;

    //何回ごとに弾を発射するか
    [SerializeField]
    private int shootInterval = 60;

    //弾のスピード
    private float bulletSpeed = 1f;

    //発射した回数
    private int shootCount = 0;

    /// <summary>
    /// Time.time of the update in which isOnField first became true, used for the 10 s removal.
    /// </summary>
    float firstLandingTime;

    #region 初期化

    /// <summary>
    /// Droneの独自処理初期化
    /// </summary>
    protected override void FlyingEnemyInit()
    {
        hitDamage = 5;
    }

    /// <summary>
    /// 難易度の初期化
    /// </summary>
    protected override void InitOnHard()
    {
        // On Hard, close-range drag drops from 3 to 0.5 and breaking drag rises from 0.5 to 1.
        // EnemyBase.Initialize runs this after FlyingEnemyInit.
        normalDragValue = .5f;
        breakingDragValue = 1f;
    }
    #endregion

    #region Update関数内の処理
    /// <summary>
    /// EnemyBaseのUpdate関数
    /// </summary>
    protected override void EnemyUpdate()
    {
        //前に Field に着いてたかどうか
        bool isOnFieldBefore = isOnField;
        // isOnField is sampled before the base update because the base can call OnRanding, which
        // sets it. Comparing the two values finds the landing update.
        base.EnemyUpdate();

        if(isOnFieldBefore == false && isOnField == true)
        {
            firstLandingTime = Time.time;
        }

        if(isOnField == true && (Time.time - firstLandingTime) > 10)
        {
            Destroy(gameObject);
        }


        //スクリーンに初めて描画されてる場合
        if (isRendered == true && prevIsRendered == false)
        {
            // isRenderedOnce is latched and never cleared, so leaving the screen later does not
            // stop the chase.
            isRenderedOnce = true;
        }

        //上空でプレイヤーに追従する処理
        if (isDroping == false && isOnField == false && isRenderedOnce == true)
        {
            // Distances are taken from the shadow, which marks the drone's ground position, not
            // from the airborne body.
            moveDir = Vector3.Normalize((player.transform.position - shadow.transform.position)) * moveSpeed;

            //前に離れるモードだったかどうか
            bool wasBreaking = isBreaking;

            // Only chasing updates are counted, and firing needs more than shootInterval, so a
            // bomb drops every 61 such updates by default.
            shootCount++;

            //プレイヤーとの距離が制限制より大きい場合は離れるモードに移動する
            if (Vector3.Magnitude(player.transform.position - shadow.transform.position) > limitPlayerDistance)
            {
                // In breaking mode an extra force equal to the raw shadow-to-player offset is
                // added each update, so the pull grows with the gap.
                isBreaking = true;

                if (isBreaking == true && wasBreaking == false)
                {
                    // The heavy drag lasts only for the first update in breaking mode; the next
                    // update replaces it.
                    rb2D.drag = firstBreakDragValue;
                }

                if (isBreaking == true && wasBreaking == true)
                {
                    rb2D.drag = breakingDragValue;
                }

                //プレイヤーの方向に力を加える
                rb2D.AddForce(player.transform.position - shadow.transform.position);


            }
            else
            {
                isBreaking = false;
                rb2D.drag = normalDragValue;
            }

            //弾を打つ処理
            if(shootCount > shootInterval)
            {
                shootCount = 0;
                Shot();
            }
        }

        //設置中
        if(isOnField == true)
        {
            // This runs after the chase block, so on the field this drag is the one that stays.
            rb2D.drag = fieldDragValue;
        }

        // The value is stored last so the next update can detect the first-render edge.
        prevIsRendered = isRendered;

    }
    #endregion

    /// <summary>
    /// 実際に移動させる関数
    /// </summary>
    /// <param name="dir"></param>
    protected override void Move(Vector2 dir)
    {
        //一度描画されるまでは移動処理をしない
        if (isRenderedOnce == false)
            return;

        // This replaces FlyingEnemyBase.Move, so the first-render latch is the only gate here.
        // EnemyBase.FixedUpdate still skips the call while inactive.
        rb2D.AddForce(dir);
    }



    /// <summary>
    /// 下に弾を打つ処理
    /// </summary>
    void Shot()
    {
        //下に弾を打つ
        GameObject bulletObj = Instantiate(bomb);
        AudioManager.Instance.PlaySE("fall");
        // The bomb is placed at the shadow, the ground spot under the drone, and is given the
        // drone's flight height.
        bulletObj.transform.position = shadow.transform.position;

        //高さを設定する処理
        bulletObj.GetComponent<Bomb>().SetHight(hightOfEnemy);
    }

    /// <summary>
    /// プレイヤーのチャージアタックを受けた時の落下処理
    /// </summary>
    protected override void DropStart()
    {
        // The base call runs first to set gravity, layer and torque. The drag set below then
        // overrides whatever drag was in effect.
        base.DropStart();

        //チャージアタックきたときの爆破処理
        StartCoroutine("Explosion");

        //落下中は回転できるようにする
        rb2D.freezeRotation = false;

        AudioManager.Instance.PlaySE("punchhigh1");

        rb2D.drag = dropDragValue;
    }


    /// <summary>
    /// 爆発処理
    /// </summary>
    IEnumerator Explosion()
    {
        // Three effects appear 0.2 s apart, each offset up to 1 unit on x and y from the drone's
        // position at that moment.
        for (int i = 0; i < 3; i++)
        {
            GameObject obj = Instantiate(explosionEffect);
            obj.transform.position = transform.position + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            AudioManager.Instance.PlaySE("boom");
            yield return new WaitForSeconds(.2f);
        }
    }

}
