/*
 * Caches its SpriteRenderer on start and exposes two texture-size fields, both defaulting to 1.
 */
using UnityEngine;

public class AdjustBlockTexture : MonoBehaviour
{
    private SpriteRenderer ren;
    [SerializeField]
    private int sizeOfTexture_x = 1;
    [SerializeField]
    private int sizeOfTexture_y = 1;
    // Use this for initialization
    void Start()
    {
        ren = GetComponent<SpriteRenderer>();
    }
}
