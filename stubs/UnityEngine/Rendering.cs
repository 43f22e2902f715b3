// Stand-in for the Unity engine (not the engine itself): renderers, animator, camera and GUI
// labels hold state only; nothing is drawn. Art is a blank placeholder.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Font : Object { }

    public class Material
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { color = source.color; }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
        Material materialField;

        public Material material
        {
            get { return materialField ?? (materialField = new Material()); }
            set { materialField = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public Vector2 size = new Vector2(1, 1);

        public Bounds bounds =>
            new Bounds(transform.position, new Vector3(size.x * System.Math.Abs(transform.localScale.x), size.y * System.Math.Abs(transform.localScale.y)));
    }

    public class LineRenderer : Renderer
    {
        public int positionCount;
        public Vector3[] positions = new Vector3[0];

        public void SetPositions(Vector3[] points) => positions = (Vector3[])points.Clone();
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// The aspect is fixed at 16:9 in this stub, unlike Unity, where it follows the camera's
        /// viewport on the screen.
        /// </summary>
        public const float aspect = 16f / 9f;

        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
        public static Camera current { get; internal set; }

        internal bool Sees(Vector3 p)
        {
            Vector3 c = transform.position;
            return System.Math.Abs(p.x - c.x) <= orthographicSize * aspect && System.Math.Abs(p.y - c.y) <= orthographicSize;
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (v.y - 0.5f) * 2 * orthographicSize, v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(((p.x - c.x) / (2 * orthographicSize * aspect) + 0.5f) * Screen.width,
                ((p.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, p.z - c.z);
        }
    }

    [System.Serializable]
    public class GUIStyle { }

    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style) => Engine.GuiLabels.Add(text);
    }
}
