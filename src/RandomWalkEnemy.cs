/*
 * Uses EnemyBase behavior unchanged; its EnemyInit only calls the base version.
 */
using UnityEngine;

public class RandomWalkEnemy : EnemyBase
{
    protected override void EnemyInit()
    {
        base.EnemyInit();
    }
}
