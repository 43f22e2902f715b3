/*
 * Missile that never steers and keeps the velocity it was launched with.
 */
using UnityEngine;

public class NonFollowMissile : Missile
{
    protected override void FixedUpdate()
    {
        //追尾しない
    }
}
