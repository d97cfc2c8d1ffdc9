// Stand-ins for UnityEngine.UI's Selectable, Button, Slider, InputField and ScrollRect: their values and
// events, with no visuals (no color tints, navigation or dragging). A Button runs onClick from its own
// OnPointerClick, when active, enabled and interactable (itself and every CanvasGroup above it).
// targetGraphic defaults to the object's own Graphic, as the editor sets it when a Button is added.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        bool m_Interactable = true;
        Graphic m_TargetGraphic;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
                return m_TargetGraphic;
            }
            set { m_TargetGraphic = value; }
        }

        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

        public virtual bool IsInteractable() { return m_Interactable && CanvasGroup.Allows(transform, true); }

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        float m_MinValue;
        float m_MaxValue = 1f;
        bool m_WholeNumbers;
        float m_Value;
        SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public virtual float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        // Clamps (and rounds) the value; onValueChanged runs only when it changes.
        void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (v == m_Value) return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        string m_Text = "";

        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    /// <summary>Positions its content only: the content is taken as anchored and pivoted at its top,
    /// scrolled inside the ScrollRect's own rectangle.</summary>
    public class ScrollRect : UIBehaviour
    {
        RectTransform m_Content;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        float Hidden
        {
            get
            {
                RectTransform view = transform as RectTransform;
                return m_Content != null ? m_Content.rect.height - (view != null ? view.rect.height : 0f) : 0f;
            }
        }

        public float verticalNormalizedPosition
        {
            get { float h = Hidden; return h > 0f ? 1f - m_Content.anchoredPosition.y / h : 1f; }
            set
            {
                if (m_Content == null) return;
                float h = Mathf.Max(0f, Hidden);
                m_Content.anchoredPosition = new Vector2(m_Content.anchoredPosition.x, (1f - value) * h);
            }
        }
    }
}
