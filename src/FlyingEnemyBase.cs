/*
 * Base for airborne enemies that keep a shadow copy hightOfEnemy below the body. EnemyInit moves
 * the body to the Air layer, builds the shadow and then calls FlyingEnemyInit. While airborne, the
 * shadow follows the body. A kidnapped enemy listed by FlyingEnemyShadow that touches the body
 * triggers DropStart: gravity turns on, the shadow detaches, and the shadow scales with the
 * remaining height. Once the body falls below the shadow, OnRanding snaps it there and returns it
 * to the Enemy layer. Only after landing do surrounding lines hurt it and movement stop.
 */
using UnityEngine;

/// <summary>
/// Enemy(クラス)の「宙に浮く:FlyingEnemyBase」
/// </summary>
public class FlyingEnemyBase : EnemyBase, IAirObject
{
    //この敵が持つ影を格納する場所
    protected GameObject shadow;

    //チャージアタックで落下中かどうか
    protected bool isDroping;

    //この敵の飛行高度。Enemyは、この高度から影に向かって落ちてくる
    [SerializeField]
    protected float hightOfEnemy = 3;

    //落ちるときの重力加速度
    protected float dropGravityScale = 1;

    //プレイヤーのチャージアタック前に、上昇する処理
    protected float PopupPowerBeforeDrop = 3;

    //落下時に加える回転力
    protected float torquePowerOnCrash = 50;

    //フィールドにおちたかどうか
    protected bool isOnField;

    #region 初期化

    //独自の初期化処理はこの後に呼ばれる
    protected sealed override void EnemyInit()
    {
        // Sealed so every flying enemy gets the Air layer and its shadow before FlyingEnemyInit
        // runs.
        gameObject.layer = LayerMask.NameToLayer(AIR_LAYER_NAME);
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sortingLayerName = "FlyingEnemy";
        CreateShadow();

        FlyingEnemyInit();
    }

    //このクラスを継承してる敵の初期化関数
    protected virtual void FlyingEnemyInit()
    {

    }

    /// <summary>
    /// 影のゲームオブジェクトを作る
    /// </summary>
    protected void CreateShadow()
    {
        SpriteRenderer sp = GetComponent<SpriteRenderer>();
        // The shadow starts as a copy of this enemy, so the copied FlyingEnemyBase is destroyed
        // below.
        shadow = Instantiate(gameObject);
        shadow.tag = "Shadow";
        shadow.GetComponent<SpriteRenderer>().sprite = sp.sprite;
        shadow.GetComponent<SpriteRenderer>().color = shadowColor;
        shadow.AddComponent<FlyingEnemyShadow>();
        shadow.GetComponent<SpriteRenderer>().sortingLayerName = CHARSHADOW_SORTINGLAYER_NAME;
        shadow.GetComponent<Collider2D>().isTrigger = true;
        shadow.transform.parent = transform;
        // The shadow is parented before this offset is set, so the offset is relative to the body.
        // With unit scale and hightOfEnemy 3, an enemy spawned at y 0 ends with the shadow at 0
        // and the body at 3, because the body is raised afterward.
        shadow.gameObject.transform.localPosition = new Vector2(0, -hightOfEnemy);
        shadow.transform.localScale = new Vector3(shadow.transform.localScale.x * 0.7f, shadow.transform.localScale.y * 0.7f, 1);

        //影から飛行用のスクリプトは削除する
        Destroy(shadow.GetComponent<FlyingEnemyBase>());

        //高さの処理を追加
        transform.position = new Vector2(transform.position.x, hightOfEnemy + transform.position.y);
    }
    #endregion 初期化

    #region Update関数内の処理

    /// <summary>
    /// EnemyBaseのUpdate関数
    /// </summary>
    protected override void EnemyUpdate()
    {
        //落下中の場合、高さに応じて影の大きさを変える
        if (isDroping == true)
        {
            float heightAide = transform.position.y - shadow.transform.position.y;
            // Scale runs from 1 at full height down to 0.5 at the shadow, clamped to 0..1. With
            // hightOfEnemy 3 and 1.5 units left, 0.5/3 x 1.5 + 0.5 = 0.75.
            shadow.transform.localScale = new Vector3(Mathf.Clamp(0.5f / hightOfEnemy * heightAide + 0.5f, 0, 1), Mathf.Clamp(0.5f / hightOfEnemy * heightAide + 0.5f, 0, 1), 1);
            shadow.transform.position = new Vector2(transform.position.x, shadow.transform.position.y);
        }

        //影より下に落ちたら着地する
        if (isDroping == true)
        {
            // Landing is detected once the falling body passes below the detached shadow's y.
            if (shadow.transform.position.y > transform.position.y)
            {
                OnRanding();
            }
        }

        //フィールドに落ちたら、移動しない
        if (isOnField == true)
        {
            moveDir = Vector2.zero;
        }

        //落下中以外で、地面に立っていない場合は、影の位置をずっと表示しておく
        if (isDroping == false && isOnField == false)
        {
            // While airborne, the shadow is kept hightOfEnemy below the body.
            shadow.gameObject.transform.position = new Vector2(transform.position.x, -hightOfEnemy + transform.position.y);
        }
    }
    #endregion

    /// <summary>
    /// 移動の処理
    /// </summary>
    /// <param name="dir"></param>
    protected override void Move(Vector2 dir)
    {
        // No propulsion is applied while falling, so gravity and the initial impulse decide the
        // drop.
        if (isDroping == false && IsActive == true)
        {
            rb2D.AddForce(dir);
        }
    }
    #region イベントドリブン処理

    /// <summary>
    /// 描画線で囲まれた時、フィールドに着いていればダメージを受ける
    /// </summary>
    public override void OnSurroundedByLine()
    {
        // Only a landed enemy takes damage from a surrounding line. The amount is a fixed 10,
        // without the base IsMuteki check.
        if (isOnField == true)
        {
            TakeDamage(10);
        }
    }
    #endregion

    /// <summary>
    /// 死んだときの処理
    /// </summary>
    protected override void DeadAction()
    {
        Destroy(shadow);
    }

    //影と重なっている攫われた敵が自分に当たったら、落下を始める
    protected virtual void OnTriggerEnter2D(Collider2D col)
    {
        //影がない場合は何もしない
        if (shadow == null)
        {
            return;
        }
        if (col.gameObject.tag == "Enemy")
        {

            // candidateObject holds the bodies of kidnapped enemies whose shadows overlap this
            // enemy's shadow. A drop therefore needs both the body contact here and that shadow
            // overlap. Destroyed bodies leave null entries, which are skipped.
            foreach (GameObject bodyObj in shadow.GetComponent<FlyingEnemyShadow>().candidateObject)
            {

                if (bodyObj == null)
                    continue;

                if (col.gameObject == bodyObj)
                {
                    DropStart();
                    // The impulse pushes the body away from the kidnapped enemy that hit it.
                    rb2D.AddForce(transform.position - col.transform.position, ForceMode2D.Impulse);

                }
            }
        }
    }
    #region 継承先で呼ばれる処理
    /// <summary>
    /// 影のゲームオブジェクトを返す関数
    /// </summary>
    /// <returns></returns>
    public override GameObject GetShadow()
    {
        return shadow;
    }

    /// <summary>
    /// 落ち始める处理
    /// </summary>
    protected virtual void DropStart()
    {
        isDroping = true;
        rb2D.gravityScale = dropGravityScale;
        //落下中のレイヤーに移行しておく
        gameObject.layer = LayerMask.NameToLayer("DroppingObject");
        GetComponent<SpriteRenderer>().sortingLayerName = "DroppingObject";
        // The shadow is detached so it stays at its ground spot while the body falls toward it.
        shadow.transform.parent = null;

        //回転する処理を設定しておく
        rb2D.AddTorque(torquePowerOnCrash);
    }

    /// <summary>
    /// 下に落ちてフィールドに着いた時の処理
    /// </summary>
    protected virtual void OnRanding()
    {
        isOnField = true;
        isDroping = false;
        rb2D.gravityScale = 0;
        rb2D.drag = 0;
        rb2D.velocity = Vector2.zero;
        rb2D.freezeRotation = true;
        // The body snaps onto the shadow so it lands exactly where the shadow was; the shadow is
        // then hidden.
        transform.position = shadow.transform.position;
        shadow.gameObject.SetActive(false);
        gameObject.layer = LayerMask.NameToLayer("Enemy");
    }

    #endregion
}
