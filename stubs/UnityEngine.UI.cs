// Stand-in for Unity's UI and event types (UnityEngine.UI, UnityEngine.Events): the values the scripts
// set and read, and the slider's change event. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    /// <summary>Its value stays within minValue and maxValue; a change raises onValueChanged.</summary>
    public class Slider : Behaviour
    {
        public float minValue;
        public float maxValue = 1;
        public Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();
        float current;

        public float value
        {
            get { return current; }
            set
            {
                float v = System.Math.Clamp(value, minValue, maxValue);
                if (v == current)
                    return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
