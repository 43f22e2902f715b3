/*
 * Missile that, for its first 4 s, turns its velocity toward the player by at most
 * followAngleRange degrees per physics step, keeping its speed; the limit is doubled on Hard. It
 * faces its direction of travel on each update. Move does nothing, so its motion comes only from
 * the velocity it is given. OnHitPlayer deals 10 damage, spawns an explosion and removes the
 * missile; dying spawns an explosion with a sound.
 */
using UnityEngine;

public class Missile : EnemyBullet
{
    private bool isFollowing;
    //プレイヤーを追尾する時の1フレームあたりの最大回転角度
    [SerializeField]
    private float followAngleRange = 2;
    private int damageOfMissile = 10;

    [SerializeField]
    private GameObject explosion;

    float createTime;
    private float followTimeLen = 4f;
    protected override void EnemyInit()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, -1);
        hitDamage = damageOfMissile;
        createTime = Time.time;
        isFollowing = true;
    }

    protected override void InitOnHard()
    {
        followAngleRange *= 2;
    }

    protected override void EnemyUpdate()
    {
        CharactorAngleChanger.SetAngle(transform, rb2D.velocity);
        if (Time.time - createTime > followTimeLen)
        {
            isFollowing = false;
        }
    }

    protected override void FixedUpdate()
    {
        if (!isFollowing) { return; }
        Vector3 vel = rb2D.velocity;
        float angle = Mathf.Clamp(Vector3.Angle(vel, GetPlayerDirection()), 0, followAngleRange);
        float vecAngle = Vector3.Angle(Vector2.up, vel);
        // The player direction is rotated into the velocity's frame, with the heading turned to
        // point up. A positive x then means the player is to the right, so the turn is negative
        // (clockwise). Example: velocity (0,1) and player at (1,0) give 90°, clamped to 2, so the
        // velocity turns 2° clockwise.
        if (vel.x > 0)
        {
            Vector2 dir = Quaternion.AngleAxis(vecAngle, Vector3.forward) * GetPlayerDirection().normalized;
            if (dir.x > 0)
            {
                angle *= -1;
            }
        }
        else
        {
            Vector2 dir = Quaternion.AngleAxis(-vecAngle, Vector3.forward) * GetPlayerDirection().normalized;
            if (dir.x > 0)
            {
                angle *= -1;
            }
        }


        rb2D.velocity = Quaternion.AngleAxis(angle, Vector3.forward) * vel;
    }

    public override void OnHitPlayer()
    {
        playerScript.TakeDamage(hitDamage);
        Instantiate(explosion).transform.position = transform.position;
        Destroy(gameObject);
    }
    protected override void Move(Vector2 dir)
    {
        //移動無効化
    }

    protected override void Dead()
    {
        Instantiate(explosion).transform.position = transform.position;
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("boom", 1f);
        Destroy(gameObject);
    }
}

public static class CharactorAngleChanger
{
    public static void SetAngle(Transform trans, Vector3 dir)
    {
        // Sets the z rotation so the transform's up axis points along dir. A zero dir leaves the
        // rotation unchanged.
        if (dir == Vector3.zero) { return; }
        float rotY = Vector3.Angle(Vector3.up, dir);
        if (dir.x > 0)
        {
            rotY *= -1;
        }
        trans.rotation = Quaternion.Euler(0, 0, rotY);
    }
}
