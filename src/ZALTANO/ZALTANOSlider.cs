/*
 * Wraps a Unity Slider and, when a child named Value exists, mirrors the slider value as text with
 * two decimals. Awake is public and also called lazily from value and AddListener, so both work
 * before Unity runs it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZALTANO
{
    /// <summary>
    /// Slider element which shows current value of slider to text if text is added.
    /// </summary>

    public class ZALTANOSlider : ZALTANOElement
    {
        private Text valueText;
        private Slider slider;

        /// <summary>
        /// Value of slider.
        /// </summary>
        public float value
        {
            get
            {
                if (!slider) Awake();
                return slider.value;
            }
            set
            {
                if (!slider) Awake();
                // Two-decimal format, e.g. 0.5 shows as 0.50.
                if (valueText) valueText.text = value.ToString("0.00");
                slider.value = value;
            }
        }

        #region methods

        public void Awake()
        {
            slider = GetComponent<Slider>();
            if (transform.FindChild("Value"))
            {
                valueText = GetComponentInChildren<Text>();
                slider.onValueChanged.AddListener((v) => { valueText.text = v.ToString("0.00"); });
            }
        }

        public void AddListener(UnityEngine.Events.UnityAction<float> onValuChanged)
        {
            if (!slider) Awake();
            slider.onValueChanged.AddListener(onValuChanged);
        }

        #endregion methods
    }
}
