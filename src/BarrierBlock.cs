/*
 * A barrier that weakens by itself every frame and can also be damaged directly. It is destroyed
 * when its hp reaches zero, and its colour fades from white to red as hp drops.
 */
using UnityEngine;

public class BarrierBlock : MonoBehaviour
{
    [SerializeField]
    float maxHp = 300;
    private float hp;

    /// <summary>
    /// Decay is counted per frame, not per second. From 300 hp it lasts about 231 frames (300 /
    /// 1.3).
    /// </summary>
    private float decreaseLateOfHPPerFlame = 1.3f;

    private SpriteRenderer sprRenderer;
    private Color defaultColor;

    void Awake()
    {
        sprRenderer = GetComponent<SpriteRenderer>();
        defaultColor = sprRenderer.color;
    }

    void Start()
    {
        hp = maxHp;
    }

    void Update()
    {
        // No decay while time is stopped, for example during the boss camera pan.
        if (Time.timeScale == 0)
        {
            return;
        }

        hp -= decreaseLateOfHPPerFlame;

        if (hp <= 0)
        {
            Destroy(this.gameObject);
        }
        // Red stays at 1 while green and blue track the hp fraction. At 150 of 300 hp the colour
        // is (1, 0.5, 0.5).
        sprRenderer.color = new Color(1, hp / maxHp, hp / maxHp);
    }

    public void TakeDamage(int damage)
    {
        hp -= damage;

        if (hp <= 0)
        {
            Destroy(this.gameObject);
        }
    }
}
