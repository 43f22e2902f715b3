/*
 * Pushes the body along firstDir at start. Each physics step it restores the speed to moveSpeed
 * whenever it drops below, keeping the current heading. A body at rest stays at rest.
 */
using UnityEngine;

public class RefrectWalkEnemy : EnemyBase
{
    [SerializeField]
    private Vector2 firstDir;
    protected override void EnemyInit()
    {
        rb2D.AddForce(firstDir.normalized*moveSpeed);
    }
    protected override void FixedUpdate()
    {
        if (rb2D.velocity.magnitude < moveSpeed)
        {
            rb2D.velocity = rb2D.velocity.normalized * moveSpeed;
        }
    }
}
