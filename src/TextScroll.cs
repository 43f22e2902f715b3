/*
 * Scrolls the child texts upward each frame until the lowest one has risen into place, twice as
 * fast while the kakomi button is held; TextEndDistance measures the largest remaining distance,
 * and CheckScroll and Skip build on it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextScroll : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (CheckScroll())
        {
            if (Input.GetButton("KakomiButton"))
            {
                MoveTexts(2f);
            }
            else
            {
                MoveTexts(1f);
            }
        }
    }
    void MoveTexts(float v)
    {
        foreach (Transform text in transform)
        {
            text.transform.position += new Vector3(0, v, 0);
        }
    }

    public float TextEndDistance()
    {
        float endDistance = 0;
        foreach (Transform text in transform)
        {
            // How far this text's bottom lies below the root's bottom; root y 0 and height 600
            // with a 100-high text at y -900 gives 0-300+900+50 = 650.
            float distance = transform.root.GetComponent<RectTransform>().transform.position.y - transform.root.GetComponent<RectTransform>().sizeDelta.y / 2 - text.transform.position.y + text.GetComponent<RectTransform>().sizeDelta.y / 2;
            if (endDistance < distance)
            {
                endDistance = distance;
            }
        }
        return endDistance;
    }

    public bool CheckScroll()
    {
        return TextEndDistance() > 0;
    }

    public void Skip()
    {
        float distance = TextEndDistance();
        MoveTexts(distance);
    }
}
