/// <summary>
/// Tag strings compared with GameObject.tag. They must match the tags defined in the project
/// exactly.
/// </summary>
public static class TAG {
    public const string BARRIER_BLOCK = "BarrierBlock";
    public const string ENEMY = "Enemy";
    public const string ITEM = "Item";
    public const string FIELD = "Field";
    public const string AUDIO_MANAGER = "AudioManager";
    public const string GAMEDATAMANAGER = "GameDataManager";
    public const string STAGE_MANAGER = "StageManager";
    /// <summary>
    /// Both the stage manager's player lookup and Player_VS's contact checks rely on this tag.
    /// </summary>
    public const string PLAYER = "Player";
    public const string GUI_MANAGER = "GUIManager";
    public const string SHADOW = "Shadow";
    public const string MAIN_CAMERA = "MainCamera";
    public const string DAMAGE_CANVAS = "DamageCanvas";
    public const string EXPLOSION = "Explosion";
    public const string ENEMY_SET = "EnemySet";
    public const string BOUNCE_BALL = "BounceBall";
    public const string CHECK_POINT = "CheckPoint";
}
