// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, Canvas, RectTransformUtility); not rebuilt, only what
// the project calls. Nothing is drawn; a button is clicked by invoking its onClick.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    /// <summary>
    /// UI objects here only hold state: graphics keep the color, text and sprite set on them, and
    /// events run their listeners in the order they were added.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // A listener added by the host (outside game code) stands for one set in the editor: it follows Instantiate to
    // the copy. Listeners added by game code do not, as in Unity.
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<(Delegate call, bool persistent)> calls = new List<(Delegate, bool)>();

        protected void Add(Delegate call) => calls.Add((call, EngineHost.gameCode == 0));

        protected void Call(Action<Delegate> invoke)
        {
            EngineHost.Enter();
            EngineHost.gameCode++;
            try
            {
                foreach (var l in calls.ToArray())
                {
                    invoke(l.call);
                }
            }
            finally
            {
                EngineHost.gameCode--;
                EngineHost.Exit();
            }
        }

        internal UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.calls = calls.Where(l => l.persistent).Select(l => ((Delegate)Cloner.CloneValue(l.call, map), true)).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() => Call(d => ((UnityAction)d)());
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) => Call(d => ((UnityAction<T0>)d)(arg0));
    }
}

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour { }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    [RequireComponent(typeof(RectTransform))]
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        float current;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        // Setting a new value raises onValueChanged, as in Unity.
        public float value
        {
            get => current;
            set
            {
                // The range is fixed at 0 to 1 here, unlike Unity's Slider, which clamps to its
                // minValue and maxValue (0 and 1 unless set).
                float v = Mathf.Clamp01(value);
                if (v != current)
                {
                    current = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }
}
