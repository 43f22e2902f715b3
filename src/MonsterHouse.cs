/*
 * Hides all of its children on start and reveals them, each with a short particle effect, when the
 * player enters its trigger. It counts the children that must be beaten and removes the whole
 * group once those are gone. Children tagged "Enemy" that are not IsMuteki count, and each
 * "EnemySet" child counts as one.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterHouse : MonoBehaviour
{
    /// <summary>
    /// Filled in Start. It is protected so that BossHouse reveals the same list.
    /// </summary>
    protected List<GameObject> hiddenObj;
    private int enemyCount;
    private int otherObjCount;

    [SerializeField]
    private GameObject appearParticle;


    protected virtual void Start()
    {
        hiddenObj = new List<GameObject>();
        foreach (Transform child in transform)
        {
            hiddenObj.Add(child.gameObject);
            child.gameObject.SetActive(false);

            //敵の数をカウント
            if (child.gameObject.tag == "Enemy" && !child.GetComponent<EnemyBase>().IsMuteki)
            {
                // Invincible enemies are not counted, so they are cleared with the rest rather
                // than having to be beaten.
                enemyCount++;
            }

            if (child.gameObject.tag == "EnemySet")
            {
                enemyCount++;
            }
        }

        // For example, 5 children with 3 counted enemies give otherObjCount = 2, so cleanup starts
        // once the child count falls to 2.
        otherObjCount = transform.childCount - enemyCount;
    }

    /// <summary>
    /// childCount includes inactive children, so hiding them does not start cleanup. If no child is
    /// counted, the counts match from the start and the house removes itself on its first Update.
    /// </summary>
    protected virtual void Update()
    {
        //藻の子オブジェクトが藻以外のオブジェクトだけとなったら
        if (transform.childCount == otherObjCount)
        {
            foreach (Transform child in transform)
            {
                Destroy(child.gameObject);
            }
            Destroy(this.gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // The box collider is destroyed after this, so the reveal runs only once.
        if (col.gameObject.tag == "Player")
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("appear");
            //隠れていたやつを表示
            foreach (GameObject o in hiddenObj)
            {
                o.SetActive(true);

                //出現エフェクト表示
                GameObject particle = Instantiate(appearParticle);
                // Each effect is placed at z = 2 and destroyed after 2 seconds.
                particle.transform.position = new Vector3(o.transform.position.x, o.transform.position.y, 2f);
                Destroy(particle,2f);
            }

            //もうコライダは不要
            Destroy(gameObject.GetComponent<BoxCollider2D>());
        }
    }
}
