/*
 * Destroys its own object once it has no child objects left.
 */
using UnityEngine;

public class AmabaSet : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        if (transform.childCount == 0)
        {
            Destroy(this.gameObject);
        }
    }
}
