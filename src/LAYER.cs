/// <summary>
/// Sorting-layer names for draw order, followed by physics-layer names.
/// </summary>
public static class LAYER {

    public const string FRONT_SORTINGLAYER_NAME = "Front";
    public const string CHARBACK_SORTINGLAYER_NAME = "CharBack"; // プレイヤーキャラクター
    public const string ENEMY_SORTINGLAYER_NAME = "Enemy"; // エネミー(地上)
    public const string CHARSHADOW_SORTINGLAYER_NAME = "CharShadow";
    public const string FLYINGENEMY_SORTINGLAYER_NAME = "FlyingEnemy"; // エネミー(空中)
    public const string DROPPING_OBJECT_SORTINGLAYER_NAME = "DroppingObject";
    public const string DEFAULT_SORTINGLAYER_NAME = "default";
    public const string MOREFRONT_SORTINGLAYER_NAME = "MoreFront";

    /// <summary>
    /// Physics layers that LayerMask.NameToLayer resolves. Player_VS skips enemies on the Air and
    /// DroppingObject layers when a line is closed.
    /// </summary>
    public const string DROPPING_OBJECT_LAYER_NAME = "DroppingObject";
    public const string AIR_LAYER_NAME = "Air";
    public const string ENEMY_LAYER_NAME = "Enemy";
    public const string PLAYER_LAYER_NAME = "Player";

}
