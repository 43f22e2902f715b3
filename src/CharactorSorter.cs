/*
 * Assigns sprite draw order to every object tagged Enemy or Player on each frame, so that
 * characters lower on screen are drawn over higher ones. Update rebuilds three lists from scratch
 * through ResetSortList, routing each object by its SpriteRenderer sorting layer: "Front",
 * "FlyingEnemy", or anything else. The ground and front lists are sorted by world y. Flying
 * objects are wrapped in AirCharToSort and sorted by the height of the body above its shadow. Each
 * list then gets its own sortingOrder sequence starting at 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharactorSorter : MonoBehaviour
{
    protected const string AIR_LAYER_NAME = "Air";
    private List<GameObject> allChar = new List<GameObject>();
    private List<GameObject> allFrontChar = new List<GameObject>();
    private List<AirCharToSort> allAirChar = new List<AirCharToSort>();

    void Start ()
    {
        var enemis = GameObject.FindGameObjectsWithTag("Enemy");
        AddSortObjectList(enemis);
        AddSortObjectList(GameObject.FindGameObjectWithTag("Player"));
    }

    int GetCharacterTotalNumber()
    {
        int num = 0;
        num += GameObject.FindGameObjectsWithTag("Enemy").Length;
        num += 1;
        return num;
    }

	void Update ()
    {
        // The lists are rebuilt every frame, so spawned or destroyed characters are picked up
        // without any registration call.
        ResetSortList();
        if(allChar.Count > 1)
        {
            allChar.Sort(CompareY);
        }
        if (allFrontChar.Count > 1)
        {
            allFrontChar.Sort(CompareY);
        }
        if(allAirChar.Count > 1)
        {
            allAirChar.Sort(SortWithShadow);
        }
        // Orders restart at 1 for each list. Example: ground characters at y 2, 0 and -1 sort in
        // that order and get 1, 2 and 3, so the lowest one renders on top.
        int num = 1;
        foreach(var character in allChar)
        {
            character.GetComponent<SpriteRenderer>().sortingOrder = num;
            num++;
        }
        num = 1;
        foreach (var character in allFrontChar)
        {
            character.GetComponent<SpriteRenderer>().sortingOrder = num;
            num++;
        }
        num = 1;
        foreach(var air in allAirChar)
        {
            air.BodyObject.GetComponent<SpriteRenderer>().sortingOrder = num;
            num++;
        }
    }

    /// <summary>
    /// Sorts by descending y: a higher object comes first and so receives a smaller sortingOrder.
    /// </summary>
    int CompareY(GameObject a,GameObject b)
    {
        if(b.transform.position.y - a.transform.position.y>0)
        {
            return 1;
        }
        else if(b.transform.position.y == a.transform.position.y)
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }

    int SortWithShadow(AirCharToSort a, AirCharToSort b)
    {
        // If either object of the pair lacks its shadow or body, the two are treated as equal,
        // because HightOfChar needs both transforms.
        if(b.ShadowObject == null || b.BodyObject == null)
        {
            return 0;
        }
        if (a.ShadowObject == null || a.BodyObject == null)
        {
            return 0;
        }
        // Greater height comes first, so the flyer nearest its shadow gets the largest order and
        // draws in front.
        if (b.HightOfChar > a.HightOfChar)
        {
            return 1;
        }
        else if (b.HightOfChar == a.HightOfChar)
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }

    void ResetSortList()
    {
        allFrontChar.Clear();
        allChar.Clear();
        allAirChar.Clear();
        AddSortObjectList(GameObject.FindGameObjectsWithTag("Enemy"));
        AddSortObjectList(GameObject.FindGameObjectWithTag("Player"));
    }

    void AddSortObjectList(GameObject[] characters)
    {
        foreach(var obj in characters)
        {
            JudgeWhichListToAdd(obj);
        }
    }

    void AddSortObjectList(GameObject obj)
    {
        JudgeWhichListToAdd(obj);
    }

    void JudgeWhichListToAdd(GameObject obj)
    {
        if (obj.GetComponent<SpriteRenderer>().sortingLayerName == "Front")
        {
            allFrontChar.Add(obj);
        }
        else if (obj.GetComponent<SpriteRenderer>().sortingLayerName == "FlyingEnemy")
        {
            // Flying objects must carry an IAirObject component, which supplies the shadow paired
            // with this body.
            var shadowObj = obj.GetComponent<IAirObject>().GetShadow();
            allAirChar.Add(new AirCharToSort(shadowObj, obj));
        }
        else
        {
            allChar.Add(obj);
        }
    }
}

class AirCharToSort
{
    private float hightOfChar;
    public AirCharToSort(GameObject shadow,GameObject body)
    {
        ShadowObject = shadow;
        BodyObject = body;
    }

    public float HightOfChar
    {
        get
        {
            // Recomputed from current positions on every read, so the value is never stale; for
            // example, a body at y 3 over a shadow at y 1 gives 2.
            hightOfChar = BodyObject.transform.position.y - ShadowObject.transform.position.y;
            return hightOfChar;
        }
        private set
        {

        }
    }
    public GameObject ShadowObject { get; private set; }
    public GameObject BodyObject { get; private set; }
}
