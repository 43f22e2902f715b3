/*
 * A Bomb that turns on VS mode and induced explosions in DoBeforeAwake.
 */
using UnityEngine;

public class VSmodeBomb : Bomb
{
    protected override void DoBeforeAwake()
    {
        isVSmode = true;
        enableInducedExplosion = true;
    }
}
