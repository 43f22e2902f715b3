/*
 * An invulnerable hazard that slides back and forth along one axis. Its Rigidbody2D is frozen on
 * the other axis. It damages the player on contact, and OnHitLineWhileWriting also tints the
 * player's line yellow. Each update keeps the current direction, or reverses it if any collision
 * was recorded since the previous update, then clears that flag.
 */
using UnityEngine;

public class Spark : EnemyBase
{
    [SerializeField]
    private int damage;
    [SerializeField]
    private MovePattern mp;
    private bool isHitSomething;

    enum MovePattern
    {
        Updown,
        LeftRight
    }
    protected override void EnemyInit()
    {
        // Damage comes from the serialized damage field, and activeRadius is widened to 100.
        IsMuteki = true;
        hitDamage = damage;
        activeRadius = 100;
        switch (mp)
        {
            case MovePattern.LeftRight:
                rb2D.constraints = RigidbodyConstraints2D.FreezePositionY;
                break;
            case MovePattern.Updown:
                rb2D.constraints = RigidbodyConstraints2D.FreezePositionX;
                break;
            default:
                break;
        }
    }

    protected override void EnemyUpdate()
    {
        // A moveDir that is not exactly left times moveSpeed, including zero, counts as moving
        // right. So a LeftRight spark starts rightward and an Updown spark starts downward.
        switch (mp)
        {
            case MovePattern.LeftRight:
                if(moveDir==Vector2.left*moveSpeed)
                {
                    if (isHitSomething)
                    {
                        moveDir = Vector2.right * moveSpeed;
                    }
                    else
                    {
                        moveDir = Vector2.left * moveSpeed;
                    }
                }
                else
                {
                    if (isHitSomething)
                    {
                        moveDir = Vector2.left*moveSpeed;
                    }
                    else
                    {
                        moveDir = Vector2.right*moveSpeed;
                    }
                }
                break;
            case MovePattern.Updown:
                if (moveDir == Vector2.up*moveSpeed)
                {
                    if (isHitSomething)
                    {
                        moveDir = Vector2.down * moveSpeed;
                    }
                    else
                    {
                        moveDir = Vector2.up * moveSpeed;
                    }
                }
                else
                {
                    if (isHitSomething)
                    {
                        moveDir = Vector2.up*moveSpeed;
                    }
                    else
                    {
                        moveDir = Vector2.down*moveSpeed;
                    }
                }
                break;
            default:
                break;
        }
        // Cleared every update, so several collisions between updates still cause only one
        // reversal.
        isHitSomething = false;
    }

    public override void OnHitLineWhileWriting()
    {
        playerScript.ChangeLineColorOnce(Color.yellow);
        playerScript.TakeDamage(hitDamage);
    }

    public override void OnHitPlayer()
    {
        playerScript.TakeDamage(hitDamage);
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        
        // Any collision counts, whatever the other object is.
        isHitSomething = true;
    }
}
