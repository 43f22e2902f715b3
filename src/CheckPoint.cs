/*
 * Records a continue point the first time the player passes through this trigger. It stores
 * CheckPointNumber in the GameDataManager singleton and plays two sounds. It then spawns the
 * checkpoint character and glides it down from high above onto the checkpoint over a fixed time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    public int CheckPointNumber;
    [SerializeField]
    private GameObject checkPointKun;

    /// <summary>
    /// Makes the trigger act only once per checkpoint.
    /// </summary>
    private bool isPassThroughed;
    private float charMoveTime = 0.5f;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Later entries by the player do nothing, so the stored number stays that of the last new
        // checkpoint reached.
        if (collision.gameObject.tag == "Player" && !isPassThroughed)
        {
            //コンティニュー地点を保持
            SingletonMonoBehaviour<GameDataManager>.Instance.
            SetLastContinuePointNumber(CheckPointNumber);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("kidnap");
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("checkPoint");

            //キャラを生成して待機中のチェックポイントくんへ飛ばす
            GameObject checkKun = Instantiate(checkPointKun);
            // The character starts 20 units above the checkpoint and lands 1 unit above it, a drop
            // of 19 units.
            Vector3 fromVec = transform.position + new Vector3(0, 20f);
            Vector3 toVec = transform.position + new Vector3(0, 1);
            StartCoroutine(MoveFromTo(checkKun, fromVec, toVec, charMoveTime));

            isPassThroughed = true;
        }
    }

    /// <summary>
    /// Moves in a straight line at a steady rate, driven by Time.time. For example, at 0.25 s of
    /// 0.5 s the rate is 0.5, so the object is 10.5 units above the checkpoint.
    /// </summary>
    private IEnumerator MoveFromTo(GameObject obj, Vector3 from, Vector3 to, float moveTime)
    {
        float stTime = Time.time;
        float moveRate = 0;

        obj.transform.position = from;
        Vector3 moveVector = to - from;

        while (Time.time - stTime < moveTime)
        {
            moveRate = (Time.time - stTime) / moveTime;
            obj.transform.position = from + moveVector * moveRate;
            yield return null;
        }
        // The loop stops on the last frame before moveTime, so a final snap puts the object
        // exactly at the target.
        obj.transform.position = to;
    }
}
