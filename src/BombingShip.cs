/*
 * Runs a sub-unit that flies left and drops bombs at a fixed frame interval. It removes itself one
 * second after leaving view, but only once it has been seen at least once, and its empty trigger
 * override ignores contacts.
 */
using UnityEngine;

public class BombingShip : FlyingEnemyBase
{
	[SerializeField]
	private GameObject bomb;//爆弾のプレハブ
    private int bombingCounter;
    private bool prevIsRendered;
    private bool isRenderedOnce;
	[SerializeField]
	private int bombingIntervalF = 5;
    [SerializeField]
    private float bombTimeLimit = 5f;

    [SerializeField]
    private float bombDisparsion = 3f;//爆弾の投下位置の間隔

    protected override void EnemyAwake()
    {
    }

    protected override void FlyingEnemyInit()
    {
    }

    // Update is called once per frame
    protected override void EnemyUpdate()
    {
    	base.EnemyUpdate();

        moveDir = Vector2.left * moveSpeed;

    	//一定時間ごとに爆撃する
    	bombingCounter++;
    	// Bombs when the counter exceeds the interval, so an interval of 15 means a bomb on every
    	// 16th update.
    	if(bombingCounter > bombingIntervalF ){
    		Bombing();
            bombingCounter = 0;
    	}
        

        //描画後消える処理
        if(prevIsRendered == false && isRendered == true){
            isRenderedOnce = true;
        }

        // Requiring one visible period first keeps a ship spawned off-screen alive until it has
        // entered view.
        if(isRenderedOnce == true 
            && prevIsRendered == true && isRendered == false){
            Destroy(this.gameObject,1f);
        }

        prevIsRendered = isRendered;
           
    }

    protected override void OnTriggerEnter2D(Collider2D col)
    {
    }

    private void Bombing()
    {
        AudioManager.Instance.PlaySE("fall",1f);
        var obj = Instantiate(bomb);
        // Bombs scatter vertically by up to bombDisparsion around the shadow.
        obj.transform.position = shadow.transform.position 
        	+ new Vector3(0, Random.Range(-bombDisparsion, bombDisparsion), 0);
        obj.GetComponent<Bomb>().SetHight(this.hightOfEnemy);
        obj.GetComponent<Bomb>().SetExplodeTimeLength(bombTimeLimit);
    }


    /*==================================================*/
    /* 代入  
    /*==================================================*/
    public void SetBombingInterval(int intervalF)
    {
    	this.bombingIntervalF = intervalF;
    }


}
