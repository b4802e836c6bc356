// Stand-in for the Unity engine UI: UnityEngine.Events, UnityEngine.UI and UnityEngine.EventSystems.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        /// <summary>Instantiate gives each copy its own event, holding the listeners it had.</summary>
        internal abstract UnityEventBase Copy();
    }

    public class UnityEvent : UnityEventBase
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        /// <summary>
        /// Only adding is offered; Unity's events also have RemoveListener, RemoveAllListeners and
        /// persistent listeners set in the editor.
        /// </summary>
        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) { call(); }
        }

        internal override UnityEventBase Copy()
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.listeners = new List<UnityAction>(listeners);
            return copy;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in listeners.ToArray()) { call(arg0); }
        }

        internal override UnityEventBase Copy()
        {
            var copy = (UnityEvent<T0>)MemberwiseClone();
            copy.listeners = new List<UnityAction<T0>>(listeners);
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>Host: a tap on the button; runs onClick when it is active, enabled and interactable.</summary>
        public bool Click()
        {
            if (!gameObject.activeInHierarchy || !enabled || !interactable) { return false; }
            onClick.Invoke();
            return true;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public float minValue;
        public float maxValue = 1f;
        public SliderEvent onValueChanged = new SliderEvent();
        private float current;

        /// <summary>Kept within minValue..maxValue; a change raises onValueChanged.</summary>
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) { return; }
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }
}
