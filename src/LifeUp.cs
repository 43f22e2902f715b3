/*
 * A pickup that restores lifeUpValue life when touched or enclosed, plays the cure sound and
 * destroys itself. If not collected, it removes itself after existTime seconds of fixed time.
 */
using UnityEngine;

public class LifeUp : MonoBehaviour, IItem
{
    private float startTime;
    private float existTime = 5f;

    protected Player player;
    protected int lifeUpValue = 10;

    /// <summary>
    /// The player is found in Awake, which runs before any Start, so a subclass can use it in its
    /// Start.
    /// </summary>
    private void Awake()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        startTime = Time.fixedTime;
    }

    private void FixedUpdate()
    {
        // Checked in FixedUpdate against fixed time, so the default lifetime is 5 seconds of
        // scaled physics time.
        if (Time.fixedTime - startTime > existTime)
        {
            Destroy(gameObject);
        }
    }

    public virtual void OnHitPlayer()
    {
        player.CureLife(lifeUpValue);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("magicStatusCure1");
        Destroy(gameObject);
    }

    public virtual void OnSurroundedByLine()
    {
        player.CureLife(lifeUpValue);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("magicStatusCure1");
        Destroy(gameObject);
    }

}
