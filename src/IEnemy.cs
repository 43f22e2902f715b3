/// <summary>
/// 通常の滝クリがエネミーの当たり判定によって
/// ポーズの処理を行うので他のActvieオブジェクトと異なる仕様
/// </summary>
using UnityEngine;

/// <summary>
/// Player_VS calls OnSurroundedByLine on enemies caught inside a closed line.
/// </summary>
public interface IEnemy {
    // プレイヤーに当たり敵が対消滅する際のメソッド
    void OnHitPlayer();
    // エネミーが囲まれた際の消滅または戻るメソッドを発火させるメソッド
    void OnSurroundedByLine();
    // 書いている線に当たった際に戻るメソッドを発火させるメソッド
    void OnHitLineWhileWriting();
}
