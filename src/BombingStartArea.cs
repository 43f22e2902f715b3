/*
 * Keeps the bomber ship hidden until the player enters this trigger. It then plays the appear
 * sound, activates the ship and removes its own collider, so it fires only once.
 */
using UnityEngine;

public class BombingStartArea : MonoBehaviour
{
    [SerializeField]
    private GameObject bomberShip;

    // Use this for initialization
    void Start()
    {
        //ボンバー見えないように設定
        bomberShip.SetActive(false);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("appear");
            //ボンバー出現
            bomberShip.SetActive(true);

            //もうコライダは不要
            Destroy(GetComponent<Collider2D>());
        }
    }
}
