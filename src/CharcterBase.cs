/*
 * Base for characters. Start caches the Rigidbody2D, zeroes moveDir, marks the object active and
 * calls the Initialize hook, and FixedUpdate then passes moveDir to Move on each physics step. HP
 * changes go through TakeDamage and CureLife, which both reject negative amounts, and reaching 0
 * or less calls Dead.
 */
using UnityEngine;

public class CharcterBase : MonoBehaviour
{
    /*==================================================*/
    /* 変数  
    /*==================================================*/
    /// <summary>
    /// HPのプロパティ(int型)
    /// maxHP以上にはならない
    /// 外部からアクセス可能
    /// </summary>
    public int HP
    {
        get
        {
            return this._hp;
        }
        protected set
        {
            // Only the upper bound is clamped; HP can fall below zero.
            if(value > maxHP)
            {
                this._hp = maxHP;
            }
            else{
                this._hp = value;
            }
        }
    }
    /// <summary>
    /// (プロパティ)オブジェクトがアクティブ状態であるかどうか
    /// アクセス可能範囲は外部、設定は派生クラスのみ
    /// </summary>
    public bool IsActive{ get; protected set; }

    private int _hp;


/*==================================================*/
/* 保護された変数  
/*==================================================*/
    
    // 二次元当たり判定用のrigidbody
    protected Rigidbody2D rb2D; 
    // 移動方向
    protected Vector2 moveDir;

    /*==================================================*/
    /* serializeField付き
    /*==================================================*/
    
    // 移動速度
    [SerializeField]
    protected float moveSpeed = 5f; 
    // 最大HP
    protected int maxHP = 100;


    /*==================================================*/
    /* 関数  
    /*==================================================*/

    // Start関数
    private void Start()
    {
        this.rb2D = GetComponent<Rigidbody2D>();
        this.moveDir = Vector2.zero;
        this.IsActive = true;
        Initialize();
    }

    // 初期化処理
    protected virtual void Initialize()
    {

    }
    
    // Update関数
    protected virtual void Update()
    {
        
    }

    // FixedUpdate
    protected virtual void FixedUpdate()
    {
        // The default Move normalizes moveDir, so only its direction matters and the speed comes
        // from moveSpeed; a zero vector stops the body.
        Move(this.moveDir);
        //Move動作速度で呼ばれる
    }

    // 移動
    protected virtual void Move(Vector2 dir)
    {
        // 移動方向を正規化し、移動速度をかける
        this.rb2D.velocity = dir.normalized * this.moveSpeed;
    }

    // ダメージ処理
    public virtual void TakeDamage(int damage)
    {
        if(damage < 0){
            Debug.Log("Invalid damage:TakeDamage in Player.cs");
            return;
        }

        // Example: HP 30 hit by 50 damage leaves -20, which calls Dead; damage of 0 on a body
        // already at or below 0 also calls Dead.
        this.HP -= damage;
        
        // 体力が0以下になったら死亡
        if (this.HP <= 0)
        {
            Dead();
        }

    }

    // 回復処理
    public virtual void CureLife(int curePoint)
    {
        if(curePoint < 0)
        {
            Debug.Log("Invalid curePoint:Cure in Player.cs");
            return;
        }

        // Example: HP 90 healed by 30 is clamped by the setter to the maxHP of 100.
        this.HP += curePoint;

        if(this.HP > this.maxHP)
        {
            this.HP = this.maxHP;
        }
    }

    // 死亡処理
    protected virtual void Dead()
    {
        Destroy(this.gameObject);
    }


}
