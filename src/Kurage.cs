/*
 * Drives an enemy that switches between two phases. The charged phase lasts 5.5 s; the enemy is
 * invulnerable, pulled toward the player, flashes yellow and black, and OnHitLineWhileWriting
 * damages the player. The normal phase lasts 5 s; the enemy is vulnerable and pushed away from the
 * player. FixedUpdate switches phases on the fixed clock and applies a movement impulse every 1.8
 * s. At 80% of each phase it starts a coroutine that flickers the sprite as a warning. isAlarming
 * is shared by FixedUpdate and that coroutine: it blocks the regular flashing and a second
 * coroutine, and is cleared at each phase switch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Kurage : EnemyBase
{
    private const float biribiriTimeLength = 5.5f;
    private const float normalTimeLength = 5f;
    private const float moveInterval = 1.8f;
    private const float flashInterval = 0.08f;
    private const float yobiFlashInterval = 0.02f;
    private const float alarmTimeRate = 0.8f;
    private float lastMoveTime;
    private float lastFlashTime;
    private float lastBiriBiriChangeTime;
    private bool isBiribiri;
    private bool isAlarming;

    private Color defaultColor;
    private Color flashColor = Color.yellow;
    private Color yobiFlashColor = Color.clear;
    private Color flashColor2 = Color.black;

    private SpriteRenderer sprRen;

    private bool lastIsBiriBiri;

    protected override void EnemyInit()
    {
        // Damage is 3 by default, 1 on Easy and 5 on Hard.
        hitDamage = 3;
        if (SingletonMonoBehaviour<GameDataManager>.Instance.difficulity==Difficulity.Easy)
        {
            hitDamage = 1;
        }
        if (SingletonMonoBehaviour<GameDataManager>.Instance.difficulity==Difficulity.Hard)
        {
            hitDamage = 5;
        }
        HP = 5;
        // Starts charged and invulnerable. Both timers start now, so the first phase lasts the
        // full 5.5 s and the first impulse comes about 1.8 s later.
        isBiribiri = true;
        IsMuteki = true;
        lastMoveTime = Time.fixedTime;
        lastBiriBiriChangeTime = Time.fixedTime;
        sprRen = GetComponent<SpriteRenderer>();
        // Captured before any flashing so both phases can restore the original color.
        defaultColor = sprRen.color;
    }
    protected override void EnemyUpdate()
    {
        CharactorAngleChanger.SetAngle(this.transform, rb2D.velocity);
        // Outside the charged phase the sprite is reset to its default color on every update.
        if (!isBiribiri)
        {
            sprRen.color = defaultColor;
        }
    }

    protected override void FixedUpdate()
    {
        // Phase length depends on the current phase: a charged phase that began at t=10 ends once
        // fixedTime passes 15.5.
        if (Time.fixedTime-lastBiriBiriChangeTime > (isBiribiri?biribiriTimeLength:normalTimeLength))
        {
            if (isBiribiri)
            {
                isBiribiri = false;
                IsMuteki = false;
            }
            else
            {
                isBiribiri = true;
                IsMuteki = true;
            }
            // Clearing isAlarming ends a running alarm coroutine at its next frame and lets the
            // new phase start its own warning.
            isAlarming = false;
            lastBiriBiriChangeTime = Time.fixedTime;
        }

        if (moveInterval<Time.fixedTime-lastMoveTime)
        {
            // The impulse goes toward the player when charged and away from it when normal. The
            // direction is normalized, so moveSpeed alone sets the strength.
            if (isBiribiri)
            {
                rb2D.AddForce(GetPlayerDirection().normalized * moveSpeed,ForceMode2D.Impulse);
            }
            else
            {
                rb2D.AddForce(-GetPlayerDirection().normalized * moveSpeed, ForceMode2D.Impulse);
            }
            lastMoveTime = Time.fixedTime;
        }

        // Regular charged flashing toggles black and yellow every 0.08 s. Any other current color,
        // such as the default, goes to black first.
        if (!isAlarming&&isBiribiri&&Time.fixedTime-lastFlashTime>flashInterval)
        {
            if (sprRen.color == flashColor2)
            {
                sprRen.color = flashColor;
            }
            else
            {
                sprRen.color = flashColor2;
            }
            lastFlashTime = Time.fixedTime;
        }

        // The warning starts at 80% of the phase: after 4 s of the normal phase, or 4.4 s of the
        // charged phase.
        if (!isAlarming&&!isBiribiri&&Time.fixedTime-lastBiriBiriChangeTime>normalTimeLength*alarmTimeRate)
        {
            isAlarming = true;
            StartCoroutine(StartAlarmAnimarion());
        }

        if (!isAlarming&&isBiribiri&&Time.fixedTime-lastBiriBiriChangeTime>biribiriTimeLength*alarmTimeRate)
        {
            isAlarming = true;
            StartCoroutine(StartAlarmAnimarion());
        }
    }
    public override void OnHitLineWhileWriting()
    {
        if (isBiribiri)
        {
            playerScript.ChangeLineColorOnce(Color.yellow);
            playerScript.TakeDamage(hitDamage);
        }
    }

    /// <summary>
    /// Runs once per frame while isAlarming and shares lastFlashTime with FixedUpdate. When charged
    /// it alternates clear and yellow every 0.08 s. When normal it alternates clear and the default
    /// color every 0.02 s.
    /// </summary>
    private IEnumerator StartAlarmAnimarion()
    {
        sprRen.color = defaultColor;
        while (isAlarming)
        {
            if (Time.fixedTime-lastFlashTime>(isBiribiri?flashInterval:yobiFlashInterval))
            {
                if (sprRen.color==yobiFlashColor)
                {
                    if (isBiribiri)
                    {
                        sprRen.color = flashColor;
                    }
                    else
                    {
                        sprRen.color = defaultColor;
                    }
                }
                else
                {
                    sprRen.color = yobiFlashColor;
                }
                lastFlashTime = Time.fixedTime;
            }
            yield return null;
        }
        isAlarming = false ;
    }
    protected override void Dead()
    {
        base.Dead();
    }
}
