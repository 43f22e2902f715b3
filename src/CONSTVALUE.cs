/// <summary>
/// A shared game-wide float constant.
/// </summary>
public static class CONSTVALUE {
    public const float SKY_HEIGHT = 10f;
}
