/*
 * A pickup that restores player energy by cureValue when touched or when enclosed by a line. In
 * both cases it plays the cure sound and destroys itself.
 */
using UnityEngine;

public class EnergyUp : MonoBehaviour, IItem
{
    private Player player;
    [SerializeField]
    private int cureValue;

    void Start()
    {
        // The player is looked up once on start, so both handlers use this cached reference.
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
    }

    public void OnHitPlayer()
    {
        player.CureEnergy(cureValue);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("magicStatusCure1");
        Destroy(gameObject);
    }

    public void OnSurroundedByLine()
    {
        player.CureEnergy(cureValue);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("magicStatusCure1");
        Destroy(gameObject);
    }
}
