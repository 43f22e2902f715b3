/*
 * Dog that, when the player comes within huntdistance, dashes to the spot where the player stood
 * at that moment and then pauses. Getting within 0.5 of that spot, or touching anything, ends the
 * dash and starts a wait of waitflame counts.
 */
using UnityEngine;

public class Dog : EnemyBase
{

    //待機時間
    [SerializeField]
    private int waitflame;

    //待機中にカウントする変数
    private int flame;

    //待機中
    private bool isWait;

    //狩猟中
    private bool isHunting;

    //どこまで移動するか
    private Vector3 goal;

    //プレイヤーとの距離がここまで小さくなったら感知する
    private float huntdistance = 5;

    protected override void EnemyInit()
    {
        hitDamage = 5;
        HP = 5;
    }

    protected override void EnemyUpdate()
    {
        //狩りを開始する
        if (Vector3.Distance(player.transform.position, transform.position) <= huntdistance && isWait == false && isHunting == false)
        {
            goal = player.transform.position;
            // The offset is not normalized, so its length equals the distance to the goal.
            moveDir = goal - transform.position;
            isHunting = true;
        }
        if (isHunting && Vector3.Distance(goal, transform.position) < 0.5)
        {
            moveDir = Vector2.zero;
            isHunting = false;
            isWait = true;
            flame = waitflame;
        }
        if (isWait)
        {
            // The zero check comes before the decrement. With waitflame 3 the counter goes 3, 2,
            // 1, 0 over four updates; with waitflame 0 the wait ends in the same update it starts.
            if (flame == 0)
            {
                isWait = false;
            }
            flame--;
        }
    }

    /// <summary>
    /// Any collision, not only one with the player, cuts the dash short and starts the wait.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D col)
    {
        moveDir = Vector2.zero;
        isHunting = false;
        isWait = true;
        flame = waitflame;
    }

}
