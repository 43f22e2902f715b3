/*
 * A plain class, not a MonoBehaviour, with empty Start and Update methods.
 */
using UnityEngine;

public class ItemBase
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
