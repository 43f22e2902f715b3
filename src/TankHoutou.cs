/*
 * A turret for the tank that shows one of eight sprites matching nowDirection and spawns the
 * tank's bullets. Tank calls SetBullet and SetBulletSpeed before any TankShot and sets
 * nowDirection when it picks a goal. Update refreshes the center offset and the sprite each frame.
 * TankShot places the bullet houtouRadius along the shot direction from the turret, shifted by the
 * center child's local position, and spawns a short-lived particle effect.
 */
using UnityEngine;

//tankの頂点にくっつけるやつ（弾の生成・見た目の方向を変えるのはこいつ）
public class TankHoutou : MonoBehaviour
{
    [SerializeField]
    private Sprite left;
    [SerializeField]
    private Sprite leftUp;
    [SerializeField]
    private Sprite up;
    [SerializeField]
    private Sprite rightUp;
    [SerializeField]
    private Sprite right;
    [SerializeField]
    private Sprite rightDown;
    [SerializeField]
    private Sprite down;
    [SerializeField]
    private Sprite leftDown;

    private Vector3 offsetHoutouCenter;

    [SerializeField]
    private GameObject center;
    private float bulletSpeed;
    private GameObject bullet;
    [SerializeField]
    private GameObject particle;

    private SpriteRenderer sprRen;

    private float houtouRadius = 1.4f;
    [System.NonSerialized]
    public Vector2 nowDirection;

    /// <summary>
    /// Holds the center child's localPosition, refreshed in Start and every Update.
    /// </summary>
    public Vector3 OffsetHoutouCenter { get => offsetHoutouCenter; private set => offsetHoutouCenter = value; }

    // Start is called before the first frame update
    void Start()
    {
        sprRen = GetComponent<SpriteRenderer>();
        OffsetHoutouCenter = center.transform.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        OffsetHoutouCenter = center.transform.localPosition;
        //spriteの更新
        float angle = Mathf.Atan2(nowDirection.y, nowDirection.x);
        // Compares the normalized direction with the eight compass and diagonal unit vectors.
        // Unity's Vector2 == is approximate, so Tank's -dir values match. Any other direction,
        // including zero, leaves the sprite unchanged.
        if(nowDirection.normalized == new Vector2(1, 0).normalized)
        {
            sprRen.sprite = right;
        }
        if(nowDirection.normalized == new Vector2(1, 1).normalized)
        {
            sprRen.sprite = rightUp;
        }
        if(nowDirection.normalized == new Vector2(0, 1).normalized)
        {
            sprRen.sprite = up;
        }
        if(nowDirection.normalized == new Vector2(-1, 1).normalized)
        {
            sprRen.sprite = leftUp;
        }
        if(nowDirection.normalized == new Vector2(-1, 0).normalized)
        {
            sprRen.sprite = left;
        }
        if(nowDirection.normalized == new Vector2(-1, -1).normalized)
        {
            sprRen.sprite = leftDown;
        }
        if(nowDirection.normalized == new Vector2(0, -1).normalized)
        {
            sprRen.sprite = down;
        }
        if(nowDirection.normalized == new Vector2(1, -1).normalized)
        {
            sprRen.sprite = rightDown;
        }
    }

    public void SetBullet(GameObject tama)
    {
        bullet = tama;
    }

    public void SetBulletSpeed(float tamaSp)
    {
        bulletSpeed = tamaSp;
    }

    public void TankShot(Vector2 dir)
    {
        if (this.gameObject == null)
            return;
        GameObject obj = Instantiate(bullet);
        // Example: dir (0,5) spawns at the turret position plus (0,1.4) plus the center offset.
        obj.transform.position = transform.position + Vector3.Normalize(dir)*houtouRadius + offsetHoutouCenter;
        obj.GetComponent<Rigidbody2D>().velocity
            = Vector3.Normalize(dir) * bulletSpeed;
        GameObject par = Instantiate(particle);
        par.transform.position = this.transform.position;
        Destroy(par, 3);
        // The particle lives 3 s and the bullet 10 s.
        Destroy(obj, 10);
    }
}
