/*
 * A Salaryman variant that keeps the random four-way walk. It sets the Animator bool isMovingRight
 * from moveDir, plays a voice on death, and copies that bool to another Animator in
 * CopyAnimationState.
 */
using UnityEngine;

public class Ushi : Salaryman
{
    Animator anim;

    protected override void EnemyInit()
    {
        HP = 5;
        hitDamage = 5;
        anim = GetComponent<Animator>();
    }

    protected override void EnemyUpdate()
    {
        base.EnemyUpdate();
        // Only a positive x counts as moving right; up, down and left all set false.
        if (moveDir.x > 0)
            anim.SetBool("isMovingRight", true);
        else
            anim.SetBool("isMovingRight", false);
    }

    protected override void DeadAction()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("usiVoice",1);
    }

    protected override void CopyAnimationState(Animator targetAnimator)
    {
        targetAnimator.SetBool("isMovingRight", anim.GetBool("isMovingRight"));
    }
}
