// Stand-in for the Unity engine's UI, events and event-system types. UI draws nothing; it keeps what
// the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {
    public class Graphic : MonoBehaviour {
        [SerializeField] Material assigned;
        public Color color = Color.white;
        /// <summary>
        /// While none is set, Unity returns the shared default material, whereas this stub makes a
        /// new Material and keeps it.
        /// </summary>
        public Material material { get { return assigned ?? (assigned = new Material()); } set { assigned = value; } }
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic {
        public string text;
    }

    public class Sprite : Object { }

    public class Image : Graphic {
        public Sprite sprite;
    }

    public class Slider : MonoBehaviour {
        public float value;
    }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners whose target is an object copied by Instantiate call the copy.</summary>
    [Serializable]
    public abstract class UnityEventBase {
        internal List<Delegate> calls = new List<Delegate>();

        /// <summary>
        /// Unity carries no listeners added by AddListener into a copy; this stub copies them all,
        /// keeping any whose target is not in the map.
        /// </summary>
        internal UnityEventBase Copy(Dictionary<Object, Object> map) {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate call in calls) {
                Object target = call.Target as Object, mapped;
                copy.calls.Add((object)target != null && map.TryGetValue(target, out mapped) ? Delegate.CreateDelegate(call.GetType(), mapped, call.Method) : call);
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (Delegate call in calls.ToArray()) ((UnityAction)call)(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (Delegate call in calls.ToArray()) ((UnityAction<T0>)call)(arg0); }
    }
}

namespace UnityEngine.EventSystems {
    public class PointerEventData {
        public int pointerId;
    }

    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
}
