/// <summary>
/// Difficulty levels. Their order matches the option dropdown's indices 0, 1 and 2.
/// </summary>
public enum Difficulity
{
	Easy,
    Normal,
    Hard
}
