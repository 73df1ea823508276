// Stand-in for the Unity engine: UI components as plain data (UnityEngine.UI), EventTrigger/EventSystem (UnityEngine.EventSystems) and UnityEvent (UnityEngine.Events).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners added at run time; as in Unity, Instantiate does not copy them.
    public class UnityEventBase<TAction> where TAction : Delegate {
        protected readonly List<TAction> listeners = new List<TAction>();

        public void AddListener(TAction call) { listeners.Add(call); }
        public void RemoveListener(TAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        // A listener's exception is logged and the others still run, as the event system does.
        protected void Each(Action<TAction> call) {
            foreach (TAction a in listeners.ToArray()) {
                try { call(a); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class UnityEvent : UnityEventBase<UnityAction> {
        public void Invoke() { Each(a => a()); }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>> {
        public void Invoke(T0 arg0) { Each(a => a(arg0)); }
    }
}

namespace UnityEngine.EventSystems {
    public enum EventTriggerType { PointerDown, PointerUp, PointerClick, Drag, BeginDrag, EndDrag }

    public class BaseEventData {
        /// <summary>
        /// The event system argument is dropped here; Unity keeps it for the data's
        /// currentInputModule and selectedObject.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : MonoBehaviour {
        public int pixelDragThreshold = 10;
    }

    // The host plays a pointer by invoking the entries of the matching eventID.
    public class EventTrigger : MonoBehaviour {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();
    }
}

namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        public Color color = Color.white;
        public Material material;
        public bool raycastTarget = true;
    }

    public class Text : Graphic {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic {
        public Sprite sprite;
        /// <summary>
        /// This is a plain field with no clamp, where Unity's fillAmount property keeps the value
        /// within 0 to 1.
        /// </summary>
        public float fillAmount = 1f;
        public bool fillClockwise = true;
    }

    public class Button : Behaviour {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
    }

    public class ScrollRect : Behaviour {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        public Vector2 velocity;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public void StopMovement() { velocity = Vector2.zero; }
    }

    public class GridLayoutGroup : Behaviour {
        public Vector2 cellSize = new Vector2(100, 100);
    }

    public class CanvasScaler : Behaviour {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}
