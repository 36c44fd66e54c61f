// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events) and event system types
// (UnityEngine.EventSystems) that the scripts use. Nothing is drawn: the state the scripts set is
// what the player program prints.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    /// <summary>
    /// Events keep their listeners in a list and call a copy of it, so a listener may add more
    /// during a call. Controls are plain fields, and the Slider's value is the only one that fires
    /// its event.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> FListeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { FListeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in FListeners.ToArray()) a(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> FListeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { FListeners.Add(call); }
        public void RemoveAllListeners() { FListeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in FListeners.ToArray()) a(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData { }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }

    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public enum EventTriggerType { PointerUp, PointerDown }

    /// <summary>Entries that the host's press and release call (Engine.Host.Press, Release).</summary>
    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float FValue;

        /// <summary>Between 0 and 1; a new value fires onValueChanged.</summary>
        public float value
        {
            get { return FValue; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == FValue) return;
                FValue = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public string text = string.Empty;
        public SubmitEvent onEndEdit = new SubmitEvent();
    }

    public class Scrollbar : Selectable { }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool inertia = true;
        /// <summary>
        /// Plain fields: setting them moves no content, unlike Unity's ScrollRect.
        /// </summary>
        public float horizontalNormalizedPosition;
        public float verticalNormalizedPosition;
    }
}
