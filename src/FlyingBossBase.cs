/*
 * Adds an IsEndBattle flag for bosses, set to true when OnEndKidnap runs; derived bosses can also
 * set it themselves.
 */
using UnityEngine;

public class FlyingBossBase : FlyingEnemyBase
{
    /*==================================================*/
    /* 変数  
    /*==================================================*/
    /// <summary>
    /// ボスとのバトルが終わったかどうか
    /// </summary>
    public bool IsEndBattle{get;protected set;}

    protected override void OnEndKidnap()
    {
        IsEndBattle = true;
    }
}
