/// <summary>
/// Name keys passed to AudioManager's PlayBGM and PlaySE. Each value must match the name of an
/// audio asset exactly, including its case.
/// </summary>
public static class AUDIO {

    /// <summary>
    /// Music keys, as used with PlayBGM.
    /// </summary>
    public const string BGM_ALART2 = "alart2";
    public const string BGM_K11 = "K11";
    public const string BGM_K12 = "K12";
    public const string BGM_K21 = "K21";
    public const string BGM_K22 = "K22";
    public const string BGM_K31 = "K31";
    public const string BGM_K32 = "K32";
    public const string BGM_KCLEAR = "KClear";
    public const string BGM_KGAMEOVER = "KGameOver";

    /// <summary>
    /// Sound-effect keys, as used with PlaySE.
    /// </summary>
    public const string SE_ALART = "alart";
    public const string SE_APPEAR = "appear";
    public const string SE_BOOM = "boom";
    public const string SE_BROCKAPPEAR = "brockAppear";
    public const string SE_CHECKPOINT = "checkPoint";
    public const string SE_DAMAGE = "damage";
    public const string SE_DRAWING = "drawing";
    public const string SE_FALL = "fall";
    public const string SE_KATANACLASH1 = "katanaClash1";
    public const string SE_KIDNAP = "kidnap";
    public const string SE_MAGICCHARGE1 = "MagicCharge1";
    public const string SE_MAGICGRAVITY1 = "magicGravity1";
    public const string SE_MAGICSTATUSCURE1 = "magicStatusCure1";
    public const string SE_PAUSE = "pause";
    public const string SE_PUNCHHIGH1 = "punchhigh1";
    public const string SE_SHOT1 = "shot1";
    public const string SE_USIVOICE = "usiVoice";
}
