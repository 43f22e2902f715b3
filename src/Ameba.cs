/*
 * Slime enemy that lurches toward the player in short pushes and copies itself while the player
 * stays near. EnemyUpdate aims a new push every 61 updates. The overriding FixedUpdate applies
 * that push as a force for one physics step and then clears it. A separate division counter
 * advances only within divisionActiveDist of the player, and a clone is made under the same parent
 * when the counter reaches divisionInterval.
 */
using UnityEngine;

public class Ameba : EnemyBase
{

    //分裂までのインターバル
    [SerializeField]
    private int divisionInterval = 600;

    //分裂のフレームカウンター
    private int divisionFlameCounter;

    //動くまでのフレーム
    private int moveIntervalF = 60;

    //動くまでのフレームカウンター
    private int moveFlameCounter;

    //フォースの量
    [SerializeField]
    private float force = 400;

    //アメーバの最大数
    private int maxAmebaNum = 20;

    //プレイヤーとの距離がこれより近いと分裂カウントが進む
    private float divisionActiveDist = 20;


    #region 初期化
    /// <summary>
    /// 初期化
    /// </summary>
    protected override void EnemyInit()
    {
        // The random start spreads out the first split: with an interval of 600 the counter begins
        // somewhere in -150..149, so the first division needs 451 to 750 counted updates.
        divisionFlameCounter = UnityEngine.Random.Range(-divisionInterval / 4, divisionInterval / 4);
        hitDamage = 5;
        HP = 5;

    }
    #endregion

    #region Update関数
    protected override void EnemyUpdate()
    {
        //攫われていたら処理をスルー
        if (isKidnapped == true) { return; }

        //プレイヤーとの距離が近い場合は分裂するカウントが進む
        if (GetPlayerDirection().magnitude < divisionActiveDist)
        {
            // The counter rises by exactly 1 per update and only while the player is in range, so
            // the equality check against divisionInterval below cannot be stepped over.
            divisionFlameCounter++;
        }

        moveFlameCounter++;
        // The counter must exceed 60, so a new push is aimed once every 61 updates.
        if (moveFlameCounter > moveIntervalF)
        {
            moveDir = GetPlayerDirection().normalized * force;
            moveFlameCounter = 0;
        }

        //分裂し始める
        if (divisionFlameCounter == divisionInterval)
        {
            //最大数より今の子供の数が小さいとき
            if (transform.parent.childCount < maxAmebaNum)
            {
                //分裂する
                GameObject cloneAmeba = Instantiate(gameObject);
                cloneAmeba.transform.position = this.transform.position;
                // The clone joins the same parent, and that parent's child count is the population
                // cap of 20.
                cloneAmeba.transform.parent = transform.parent;
            }
            // The counter resets whether or not a clone was made, so at the cap the next attempt
            // waits a full interval.
            divisionFlameCounter = 0;
        }
    }
    #endregion

    /// <summary>
    /// 移動処理
    /// </summary>
    protected override void FixedUpdate()
    {
        if (IsActive == false) { return; }
        rb2D.AddForce(moveDir);
        if (moveDir != Vector2.zero)
            moveDir = Vector2.zero;
    }

}
