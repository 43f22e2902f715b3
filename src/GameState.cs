/// <summary>
/// States a level can be in, from its start to game over or clear.
/// </summary>
public enum GameState
{
    LevelStart,
    PlayingLevel,
    BossBattle,
    GameOver,
    LevelClear
}
