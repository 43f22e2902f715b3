/*
 * Destroys its own GameObject when OnAnimationEnd is called, removing the explosion effect.
 */
using UnityEngine;

public class ExplosionAnime : MonoBehaviour
{
    /// <summary>
    /// アニメーション終了時に呼ばれる関数
    /// </summary>
    void OnAnimationEnd()
    {
        Destroy(gameObject);
    }

}
