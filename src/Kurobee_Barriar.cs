/*
 * An invulnerable, blinking barrier block that shrinks each physics step until it destroys itself,
 * and hurts and knocks back the player on contact.
 */
using UnityEngine;

public class Kurobee_Barriar : EnemyBase {

    private float shrinkSpeed = 0.4f;
    private int blinkFlameCounter;
    private int blinkInterF = 8;
    private Color blinkColor = Color.yellow;
    private Color defaultColor;

    protected override void EnemyInit()
    {
        IsMuteki = true;
        knockBackPower = 10;
        defaultColor = GetComponent<SpriteRenderer>().color;
    }
    protected override void FixedUpdate()
    {
        // Shrinks by 0.4 scale units per second, so a block spawned at scale 1 lasts about 2.5 s.
        Vector3 sizeVec = new Vector3(transform.localScale.x - shrinkSpeed * Time.fixedDeltaTime, transform.localScale.y - shrinkSpeed * Time.fixedDeltaTime);
        if (sizeVec.x < 0)
        {
            Destroy(gameObject);
        }

        transform.localScale = sizeVec;

    }

    protected override void EnemyUpdate()
    {
        blinkFlameCounter++;

        // Toggles between the default colour and yellow every 9 frames.
        if (blinkFlameCounter > blinkInterF)
        {
            if (GetComponent<SpriteRenderer>().color == defaultColor)
            {
                GetComponent<SpriteRenderer>().color = blinkColor;
            }
            else
            {
                GetComponent<SpriteRenderer>().color = defaultColor;
            }
            blinkFlameCounter = 0;
        }

    }

    public override void OnHitPlayer()
    {

        playerScript.TakeDamage(hitDamage);

    }


    public override void OnHitLineWhileWriting()
    {
        playerScript.TakeDamage(hitDamage);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Player")
        {
            playerScript.TakeDamage(hitDamage);
            // Pushes the player along the line from the block's centre toward the player.
            playerScript.TakeKnockBack(player.transform.position - transform.position, knockBackPower);
        }
    }

}
