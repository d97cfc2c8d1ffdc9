/*
 * Image-based on/off button: the sprite shows the state, onToggleChanged reports every assignment
 * to isOn, and toggling can play a shrink-swap-grow animation. Clicks arrive through the inherited
 * onPointerDown and flip the state only when toogleOnClick is set. ForceState changes the state
 * silently.
 */
using System;
using System.Collections;
using static Game;
using UnityEngine;
using UnityEngine.UI;

namespace ZALTANO
{
    /// <summary>
    /// Toggle button which invokes <code>onToggleChanged</code> on it's toggle. It has switch on/off animation.
    /// </summary>

    [RequireComponent(typeof(Image))]
    public class ZALTANOToggle : ZALTANOButton
    {
        [SerializeField]
        private bool _toogleOnClick;

        [SerializeField]
        private Sprite enabledSprite;

        [SerializeField]
        private Sprite disabledSprite;

        [SerializeField]
        private bool _isOn;

        private Image image;

        public event Action<bool> onToggleChanged;

        /// <summary>
        /// Indicates whether toggle has default (switch on\off or squizzing animation) animation.
        /// </summary>
        public bool animateOnToggle;

        /// <summary>
        /// Animation speed if <code>animateOnToggle</code> equals to  true
        /// </summary>
        [Range(0f, 1f)]
        public float animationSpeed = .5f;

        /// <summary>
        /// Runs Init on first access if the transform is not yet cached.
        /// </summary>
        public RectTransform rect
        {
            get
            {
                if (rectTransform == null)
                {
                    Init();
                }

                return rectTransform;
            }
        }
        /// <summary>
        /// Indicates whether toggle is pressed or unpressed.
        /// </summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                // The event fires on every assignment, even when the value does not change.
                if (!animateOnToggle)
                {
                    image.sprite = value ? enabledSprite : disabledSprite;
                    if (onToggleChanged != null) onToggleChanged(value);
                    _isOn = value;
                }
                else
                {
                    // Restarting cancels a running animation. Because _isOn is updated only at its
                    // midpoint, two Toggle calls during the shrink phase both read the old value
                    // and end in the same state.
                    StopAllCoroutines();
                    StartCoroutine(ToggleAnimator(value));
                }
            }
        }

        public bool toogleOnClick
        {
            get { return _toogleOnClick; }
            set { _toogleOnClick = value; }
        }

        #region methods

        public void Press()
        {
            Toggle();
        }

        public override void Init()
        {
            // Skipped once initialized is set, so repeated calls such as the one from ZALTANORadio
            // do not add OnClick twice.
            if (!initialized)
            {
                base.Init();
                image = GetComponent<Image>();
                this.onPointerDown += OnClick;
                // Reapplies the serialized state, which sets the sprite and raises onToggleChanged
                // for any listeners already attached.
                isOn = _isOn;
            }
        }

        private void OnClick()
        {
            if (toogleOnClick) Toggle();
        }

        /// <summary>
        /// Toggles toggle.
        /// </summary>
        public void Toggle()
        {
            isOn = !isOn;
            // Plays the GUI button sound on every toggle, including calls through Press.
            Sound.Play(Sound.guiButton, 1f);
        }

        public void ForceState(bool isOn)
        {
            // Sets the state and sprite without raising the event or animating.
            _isOn = isOn;
            image.sprite = _isOn ? enabledSprite : disabledSprite;
        }

        private IEnumerator ToggleAnimator(bool on)
        {
            Vector3 zScale = Vector3.zero;

            Vector3 oneScale = new Vector3(1, 1, 1);
            Vector3 s = oneScale;
            while (s.x > 0.01f)
            {
                // Vector3.Lerp clamps its factor; with animationSpeed 0.5 at 60 fps the factor is
                // about 0.83, so each phase ends within a few frames.
                s = Vector3.Lerp(s, zScale, Time.unscaledDeltaTime * animationSpeed * 100);
                rectTransform.localScale = s;
                yield return null;
            }

            image.sprite = on ? enabledSprite : disabledSprite;
            if (onToggleChanged != null) onToggleChanged(on);
            _isOn = on;

            while (s.x < 0.99f)
            {
                s = Vector3.Lerp(s, oneScale, Time.unscaledDeltaTime * animationSpeed * 100);
                rectTransform.localScale = s;
                yield return null;
            }

            // Snaps to exact unit scale, since the grow loop stops at 0.99.
            s = oneScale;
            rectTransform.localScale = s;
        }

        #endregion methods
    }
}
