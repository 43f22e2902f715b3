/*
 * Turret that counts updates while the player is within activeDistanceFromPlayer and then fires a
 * spiral burst from a coroutine. isCreatingDanmaku pauses the counter and blocks new bursts until
 * the coroutine ends, so bursts never overlap.
 */
using UnityEngine;
using System.Collections;
public class DanmakuShooter : ShootEnemy
{
    //弾幕を作成しているかどうか(作成中はこれ以上作らない)
    private bool isCreatingDanmaku = false;

    [SerializeField]
    private float deltaAngle = 3;

    //弾幕1回ぶんのインターバル
    [SerializeField]
    private float danmakuShotIntervalTime = 0.5f;

    //一度の弾幕で出す弾の数
    int oneTimeShotNum = 50;

    //シュートのクールタイムフレームカウンター
    int shotFlameCounter;

    //連射の際にSEを鳴らすフレーム間隔
    int seInterval = 1;


    /// <summary>
    /// 初期化
    /// </summary>
    protected override void EnemyInit()
    {
        //プレイヤーとの距離がここより近いとき起動を始める
        activeDistanceFromPlayer = 15;

        HP = 5;
    }

    /// <summary>
    /// Update関数の処理
    /// </summary>
    protected override void EnemyUpdate()
    {
        //プレイヤーとの距離がここより近いとき起動を始める
        if (GetPlayerDirection().magnitude < activeDistanceFromPlayer && isCreatingDanmaku == false)
        {
            shotFlameCounter++;

            // A burst starts once the counter exceeds the inherited shootIntervalF. The counter
            // then resets and stays paused while the burst runs.
            if (shootIntervalF < shotFlameCounter)
            {
                StartCoroutine("CreateBulletHell");
                shotFlameCounter = 0;
            }
        }

    }

    /// <summary>
    /// 弾幕を作るコルーチン
    /// </summary>
    /// <returns></returns>
    IEnumerator CreateBulletHell()
    {
        isCreatingDanmaku = true;
        float sita = 0;

        int seCounter = seInterval;
        // 50 bullets at 0.5 s apart make a burst last about 25 s, unless HP reaches 0 or below
        // first.
        for (int i = 0; i < oneTimeShotNum; i++)
        {

            if (HP <= 0)
            {
                //弾幕を打っている中にやられた場合
                break;
            }

            //弾を生成する
            GameObject tama = Instantiate(bullet);
            tama.transform.position = this.transform.position;
            // sita is in radians for Mathf.Cos and Mathf.Sin, so each bullet turns deltaAngle
            // radians from the one before (3 by default, about 172 degrees).
            tama.GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Cos(sita), Mathf.Sin(sita)) * bulletSpeed;
            sita += deltaAngle;
            
            //効果音処理
            seCounter--;
            // With seInterval 1 the counter goes 0, then -1, so the sound plays on every second
            // bullet, starting with the second.
            if(seCounter < 0)
            {
                AudioManager.Instance.PlaySE("shot1");
                seCounter = seInterval;
            }


            yield return new WaitForSeconds(danmakuShotIntervalTime);
        }

        //弾幕生成終了
        isCreatingDanmaku = false;

    }
}
