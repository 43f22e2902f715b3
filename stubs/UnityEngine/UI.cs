// Stand-in for the Unity engine (not the engine itself): UI widgets with state and events only.
// Setting a slider's, toggle's or dropdown's value fires its onValueChanged when it changes.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        [NonSerialized] readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) => listeners.Add(call);
        public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T>
    {
        [NonSerialized] readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) => listeners.Add(call);
        public void Invoke(T value) { foreach (var l in listeners.ToArray()) l(value); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current => FindObjectOfType<EventSystem>();
        internal GameObject selected;
        public void SetSelectedGameObject(GameObject selected) => this.selected = selected;
    }
}

namespace UnityEngine
{
    public enum TextAnchor { MiddleCenter }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment;
    }

    public class Outline : MonoBehaviour { }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        public void Select() => EventSystem.current?.SetSelectedGameObject(gameObject);

        // A new value is kept and reported to the listeners; the same value is not.
        protected static void Change<T>(ref T field, T value, UnityEvent<T> changed)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            changed.Invoke(value);
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1f;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float current;

        public float value
        {
            get { return current; }
            set { Change(ref current, Mathf.Clamp(value, minValue, maxValue), onValueChanged); }
        }
    }

    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool on = true;

        public bool isOn
        {
            get { return on; }
            set { Change(ref on, value, onValueChanged); }
        }
    }

    public class Dropdown : Selectable
    {
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        int current;

        public int value
        {
            get { return current; }
            // The value is not limited to the options' range in this stub, unlike Unity's
            // Dropdown, which clamps it to the existing options.
            set { Change(ref current, value, onValueChanged); }
        }
    }

    public class InputField : Selectable
    {
        public string text = "";
    }
}
