/*
 * Chases the player with axis-aligned moves only. Each EnemyUpdate first checks whether the enemy
 * has stayed in place for more than 10 updates; if so, it switches to the other axis, heading
 * toward the player. It then turns onto the other axis once the player is no longer ahead along
 * the current one. Finally it writes moveDir scaled by moveSpeed, which FixedUpdate passes to
 * Move. prevPos is stored at the end of each update for the next stuck check.
 */
using UnityEngine;

public class RectFollowEnemy : EnemyBase
{
    Dir dir;
    Vector3 prevPos;
    /// <summary>
    /// Counts consecutive updates without movement. It is only reset when the enemy moves, so while
    /// stuck past the limit the axis flips on every update.
    /// </summary>
    int stackCounter;
    int stackJudgeFlameLength = 10; //このフレームだけ行動が変化しなかったら、違う方向に動く

    enum Dir
    {
        up,
        down,
        left,
        right
    }
    protected override void EnemyInit()
    {
        hitDamage = 5;
        HP = 5;
        // The first direction is vertical, toward the player's y; an equal y picks down.
        if (player.transform.position.y > transform.position.y)
        {
            dir = Dir.up;
        }
        else
        {
            dir = Dir.down;
        }
        prevPos = transform.position;
    }
    protected override void EnemyUpdate()
    {
        //スタックしてるか調べる
        if (prevPos == transform.position)
        {
            stackCounter++;
            if (stackCounter > stackJudgeFlameLength)
            {
                if (dir == Dir.right || dir == Dir.left)
                {
                    if (player.transform.position.y > transform.position.y)
                    {
                        dir = Dir.up;
                    }
                    else
                    {
                        dir = Dir.down;
                    }
                }
                else
                {
                    if (player.transform.position.x > transform.position.x)
                    {
                        dir = Dir.right;
                    }
                    else
                    {
                        dir = Dir.left;
                    }
                }
            }
        }
        else//スタックしてなかったら方向UPDATE
        {
            stackCounter = 0;
        }

        //次の曲がり角が無かったら、ここで向きを変える
        if (dir == Dir.up || dir == Dir.down)
        {
            if (dir == Dir.up)
            {
                if (!(player.transform.position.y > transform.position.y))
                {
                    if (player.transform.position.x > transform.position.x)
                    {
                        dir = Dir.right;
                    }
                    else
                    {
                        dir = Dir.left;
                    }
                }
            }
            if (dir == Dir.down)
            {
                if (!(player.transform.position.y < transform.position.y))
                {
                    if (player.transform.position.x > transform.position.x)
                    {
                        dir = Dir.right;
                    }
                    else
                    {
                        dir = Dir.left;
                    }
                }
            }
        }
        else
        {
            if (dir == Dir.right)
            {
                if (!(player.transform.position.x > transform.position.x))
                {
                    if (player.transform.position.y > transform.position.y)
                    {
                        dir = Dir.up;
                    }
                    else
                    {
                        dir = Dir.down;
                    }
                }
            }
            if (dir == Dir.left)
            {
                if (!(player.transform.position.x < transform.position.x))
                {
                    if (player.transform.position.y > transform.position.y)
                    {
                        dir = Dir.up;
                    }
                    else
                    {
                        dir = Dir.down;
                    }
                }
            }
        }

        // moveDir already includes moveSpeed here.
        switch (dir)
        {
            case Dir.up:
                moveDir = Vector2.up * moveSpeed;
                break;
            case Dir.down:
                moveDir = Vector2.down * moveSpeed;
                break;
            case Dir.right:
                moveDir = Vector2.right * moveSpeed;
                break;
            case Dir.left:
                moveDir = Vector2.left * moveSpeed;
                break;
        }
        prevPos = transform.position;
    }
    /// <summary>
    /// Each physics step passes the current moveDir to Move.
    /// </summary>
    protected override void FixedUpdate()
    {
        Move(moveDir);
    }
}
