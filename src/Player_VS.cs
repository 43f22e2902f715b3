/*
 * Versus-mode player built on Player. Initialize picks player 2's input axes and sets a lower
 * starting HP. Contact between players pushes each one away from the other for a short time,
 * managed by OnCollisionStay2D and FixedUpdate through a shared flag and timestamp. When a line is
 * closed, KakomiEndProcess collects the colliders in the rectangle between the start and end
 * points, sorts them into enemies, items and other players, and either notifies each one or places
 * a barrier block if the list is empty. The opponent takes damage through IPlayer_VS.
 */
using UnityEngine;

public class Player_VS : Player , IPlayer_VS {

    [SerializeField]
    private int playerNum = 1;

    /// <summary>
    /// Assigned to maxHP before base.Initialize runs.
    /// </summary>
    private int vsModeFirstHP = 50;

    // ユーザ定義数
    private float knockBackTimeLenWhenHitPlayer = 0.1f;
    private float knockBackPowerWhenHitPlayer = 10f;

    // プレイヤー同士の接触の場合のみの挙動
    private bool isTakeingKnockBackFromPlayer;
    private float hitTimeBetweenPlayer;

    /// <summary>
    /// Any playerNum other than 2 keeps the base class's input names.
    /// </summary>
    protected override void Initialize(){
        isVsMode = true;

        // コントローラのインプットの名前のセット。
        // プレイヤー番号によって参照が変わる
        if(playerNum == 2){
            xAxisInputName = "Horizontal2";
            yAxisInputName = "Vertical2";
            kakomiButtonName = "KakomiButton2";
        }
        // HPのセット
        maxHP = vsModeFirstHP;
        
        base.Initialize();


        isActiveCameraFollow = false;
    }

    protected override void OnCollisionStay2D(Collision2D col){
        base.OnCollisionStay2D(col);
        // Each colliding player runs this on itself, so both are pushed along the vector from the
        // other player to themselves. The flag blocks repeated pushes until FixedUpdate clears it.
        if(!isTakeingKnockBackFromPlayer && col.gameObject.tag == TAG.PLAYER && col.gameObject != gameObject){
            Debug.Log("IsTakingKnockBack");
            TakeKnockBack(-(col.gameObject.transform.position - transform.position) ,knockBackPowerWhenHitPlayer);
            isTakeingKnockBackFromPlayer = true;
            isTakingKnockBack = true;
            hitTimeBetweenPlayer = Time.fixedTime;
            // Only the player with the higher number plays the clash sound, so a two-player
            // collision plays it once.
            if(col.gameObject.GetComponent<Player_VS>().playerNum < playerNum)
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(AUDIO.SE_KATANACLASH1);
        }
    }
    /// <summary>
    /// Enemies on the Air or DroppingObject layers are skipped. Other enemies go to enemies if
    /// KakomiValidJudge accepts them and to exeption if not. Items and the other player are added
    /// only when the same check passes.
    /// </summary>
    protected override TargetObjectList FilteringTargetObjectOnKakomi(Collider2D [] targetCols){
        TargetObjectList targetObjectList = new TargetObjectList();
        // 囲って当たり判定のあったオブジェクトを種類分けするプロセス
        foreach(Collider2D t_col in targetCols){
            if(t_col.gameObject.tag == TAG.ENEMY){
                    if(t_col.gameObject.layer != LayerMask.NameToLayer(LAYER.AIR_LAYER_NAME)
                        && t_col.gameObject.layer != LayerMask.NameToLayer(LAYER.DROPPING_OBJECT_LAYER_NAME) && KakomiValidJudge(t_col)){
                            targetObjectList.enemies.Add(t_col.gameObject);
                    }
                    // enemyの条件下に撃墜状態のDroppingObjectEnemyを含める
                    else if(t_col.gameObject.layer != LayerMask.NameToLayer(LAYER.AIR_LAYER_NAME) 
                        && t_col.gameObject.layer != LayerMask.NameToLayer(LAYER.DROPPING_OBJECT_LAYER_NAME)){
                        targetObjectList.exeption.Add(t_col.gameObject);
                    }
            }
            /// アイテムの処理
            if(t_col.gameObject.tag == TAG.ITEM && KakomiValidJudge(t_col))
                targetObjectList.items.Add(t_col.gameObject);

            // プレイヤーの処理

            if(t_col.gameObject.tag == TAG.PLAYER  && t_col.gameObject != gameObject && KakomiValidJudge(t_col))
                targetObjectList.otherPlayer.Add(t_col.gameObject);
        }
        // 格納して返すプロセス
        return targetObjectList;
    }

    protected override void FixedUpdate(){
        // プレイヤー用の接触からノックバック用
        if(isTakeingKnockBackFromPlayer && Time.fixedTime - hitTimeBetweenPlayer > knockBackTimeLenWhenHitPlayer){
            isTakeingKnockBackFromPlayer = false;
            isTakingKnockBack = false;
            hitTimeBetweenPlayer = 0;
        }

        base.FixedUpdate();
    }   

    protected override void KakomiEndProcess(){
        kakomiEndPos =  transform.position;

        // The selection is the axis-aligned rectangle whose corners are where the line started and
        // where the player is now.
        Collider2D[] targetCols = Physics2D.OverlapAreaAll(kakomiStartPos , kakomiEndPos);

        TargetObjectList targetObjectList = FilteringTargetObjectOnKakomi(targetCols);

        // 残っているオブジェクトの周辺の敵に関するメソッドの実行
        if(targetObjectList.enemies.Count == 0 && targetObjectList.items.Count == 0 && targetObjectList.exeption.Count == 0 && targetObjectList.otherPlayer.Count == 0)
                CreateBarriarBlock();
        else{
            // A barrier block is created only when all four lists are empty. Otherwise each object
            // is notified through its interface.
            foreach(GameObject enemyObject in targetObjectList.enemies){
                enemyObject.GetComponent<IEnemy>().OnSurroundedByLine();
            }
            foreach(GameObject itemObject in targetObjectList.items){
                itemObject.GetComponent<IItem>().OnSurroundedByLine();
            }
            foreach(GameObject playerObject in targetObjectList.otherPlayer){
                playerObject.GetComponent<IPlayer_VS>().OnSurroundedByOtherPlayer();
            }
        }
    }
    public void OnSurroundedByOtherPlayer(){
        // The damage is applied to this player, the one that was enclosed, not the one that drew
        // the line.
        TakeDamage(KakomiDamage);

    }

    // ========
    // setter,getter
    // ===========
    public void SetPlayerNum(int num){
        playerNum = num;
    }

    public int GetPlayerNum(){
        return playerNum;
    }
}
