/*
 * Trigger on a flying enemy's shadow that tracks which kidnapped bodies have shadows overlapping
 * it. Entering adds a body once, and exiting removes it. FlyingEnemyBase reads the list to decide
 * whether a collision should start a drop.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyingEnemyShadow : MonoBehaviour 
{
    GameObject hitShadow;
    public List<GameObject> candidateObject = new List<GameObject>();
    private void OnTriggerEnter2D(Collider2D col)
    {
        //攫われた敵以外は反応しない
        if (col.GetComponent<KidnapedEnemyShadow>() == null)
        {
            return;
        }

        if (col.gameObject.tag == "Shadow")
        {
            // The kidnapped body is stored rather than its shadow, because FlyingEnemyBase
            // compares against the body that collides with the flying enemy.
            GameObject candidate = col.GetComponent<KidnapedEnemyShadow>().BodyOfShadow;

            //既に登録済みなら、登録しない
            foreach (GameObject candi in candidateObject)
            {
                if (candidate == candi)
                {
                    return;
                }
            }

            candidateObject.Add(candidate);
        }
    }

    private void OnTriggerExit2D(Collider2D col)
    {
        //攫われた敵以外は反応しない
        if (col.GetComponent<KidnapedEnemyShadow>() == null)
        {
            return;
        }

        if (col.tag == "Shadow")
        {
            GameObject candidate = col.GetComponent<KidnapedEnemyShadow>().BodyOfShadow;

            for (int i = candidateObject.Count - 1; i >= 0; i--)
            {
                //for文を回しても見つからない場合は、参照の消去をしない。
                if (candidateObject[i] == candidate)
                {
                    // The duplicate check on enter keeps entries unique, so a single Remove clears
                    // the body.
                    candidateObject.Remove(candidate);
                    break;
                }
            }
        }
    }
}
