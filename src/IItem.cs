/*
 * Callbacks for items when a player touches them or encloses them with a line.
 */
using UnityEngine;

public interface IItem {
    void OnHitPlayer();
    // 正確に処理を実行するようのメソッドと二段構えで処理するためのメソッド

    void OnSurroundedByLine();
}
