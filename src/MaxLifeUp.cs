using UnityEngine;

/// <summary>
/// A LifeUp whose heal equals the player's maximum HP.
/// </summary>
public class MaxLifeUp : LifeUp
{
    // Use this for initialization
    void Start()
    {
        // Runs after LifeUp.Awake has set player, so MaxPlayerHP can be read here.
        lifeUpValue = player.MaxPlayerHP;
    }
    public override void OnHitPlayer()
    {
        base.OnHitPlayer();
    }

    public override void OnSurroundedByLine()
    {
        base.OnSurroundedByLine();
    }
}
