/*
 * Fades an Image out after a delay: Start stores the colour's RGB and disables updates for five
 * seconds, then each frame writes the stored colour with the current alpha and lowers alpha and
 * every channel by speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeOut : MonoBehaviour
{
    public float alpha;
    private float red, green, blue;
    public float speed = 0.5f;

    // Use this for initialization
    IEnumerator Start()
    {
        red = GetComponent<Image>().color.r;
        green = GetComponent<Image>().color.g;
        blue = GetComponent<Image>().color.b;
        enabled = false;
        yield return new WaitForSeconds(5.0f);
        enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        GetComponent<Image>().color = new Color(red, green, blue, alpha);
        alpha = alpha - speed;
        red = red - speed;
        green = green - speed;
        blue = blue - speed;
    }
}
