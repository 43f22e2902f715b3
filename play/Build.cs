// Helpers for the scene builders: objects, UI widgets wired to their handlers, the managers that
// every scene holds, and prefabs.
using System;
using UnityEngine;
using UnityEngine.UI;

static class Build
{
    /// <summary>
    /// Creates the object, sets the tag only when one is given, and parents it with
    /// worldPositionStays false. The position is set after parenting, so x and y are world
    /// coordinates even under a parent: Obj("Center", houtou.transform, null, 10, -9) sits at world
    /// (10, -9).
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, string tag = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (tag != null) go.tag = tag;
        go.transform.SetParent(parent, false);
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// The component exists before any field is set. Each (field, value) pair then goes to
    /// Engine.Set in the order given.
    /// </summary>
    public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        var c = go.AddComponent<T>();
        foreach (var (field, value) in fields) Engine.Set(c, field, value);
        return c;
    }

    /// <summary>
    /// Unlike Obj, x and y here are local to the parent. The size defaults to 160 by 30.
    /// </summary>
    public static GameObject UI(string name, Transform parent = null, float x = 0, float y = 0, float width = 160, float height = 30)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    public static Text Text(string name, Transform parent, string text = "") => Add<Text>(UI(name, parent), ("text", text));

    public static Button Button(string name, Transform parent, Action onClick)
    {
        // The handler is bound as it is, so a click runs it directly. The returned Button is what
        // builders store in script fields.
        var button = UI(name, parent).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    public static Slider Slider(string name, Transform parent, float max = 1)
    {
        var slider = UI(name, parent).AddComponent<Slider>();
        // Only maxValue is set; minValue keeps the Slider's own default.
        slider.maxValue = max;
        return slider;
    }

    /// <summary>
    /// A root object 1920 by 1080 centred at (960, 540). With no parent its local position is its
    /// world position, so its lower-left corner is at the origin.
    /// </summary>
    public static GameObject Canvas(string name = "Canvas") => UI(name, null, 960, 540, 1920, 1080);

    /// <summary>The managers that the scripts find; their own Awake keeps the first of each.</summary>
    public static void Managers(bool vs = false)
    {
        // The first two objects carry tags equal to their names. The versus data manager is added
        // only when vs is true.
        Obj("GameDataManager", null, "GameDataManager").AddComponent<GameDataManager>();
        Obj("AudioManager", null, "AudioManager").AddComponent<AudioManager>();
        Obj("Exsiter").AddComponent<Exsiter>();
        if (vs) Obj("VSmodeDataManager").AddComponent<VSmodeDataManager>();
    }

    public static GameObject Prefab(GameObject go)
    {
        // Returns the same object after marking it, so a builder can wrap a creation inline as
        // Prefab(Obj(...)).
        Engine.MarkPrefab(go);
        return go;
    }
}
