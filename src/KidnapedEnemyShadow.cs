/*
 * Ties a shadow object to one body object and destroys the shadow as soon as that body is gone.
 * Only the first SetBodyObject call takes effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class KidnapedEnemyShadow : MonoBehaviour
{
    public GameObject BodyOfShadow { get; private set; }
    bool isSetBody;
    public void SetBodyObject(GameObject body)
    {
        if (isSetBody)
        {
            Debug.Log(this.name + "have another body");
            return;
        }
        BodyOfShadow = body;
        isSetBody = true;
    }

    private void Update()
    {
        if (BodyOfShadow == null)
        {
            Destroy(this.gameObject);
        }
    }
}
