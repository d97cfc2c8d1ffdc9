/*
 * Runs a message box found under fixed child names, showing either one okay button or okay and
 * cancel, and routes button clicks, Escape and Return to two swappable action events. Each Show
 * variant resets the events so their first handler hides the dialog, appends any caller callbacks,
 * arranges the buttons, centers the panel and then calls Show. Show and Hide hand OnAnimate and
 * OnAnimationDidFinish to an optional CurveAnimation, and without one they apply the end state at
 * once. The static isOn flag records whether a dialog is open.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;

namespace ZALTANO
{
    /// <summary>
    /// Dialog menu with two buttons:
    /// "Okay" which confirms and hides the dialog
    /// "Cancel" which hides the dialog
    /// The show and hide transition is played through an optional curve animation
    /// </summary>
    public class ZALTANODialogMenu : MonoBehaviour
    {
        //EVENTS
        protected event System.Action onCancel;
        protected event System.Action onOkay;

        /// <summary>
        /// Static, so every instance shares it: the latest Show or Hide on any dialog decides its
        /// value.
        /// </summary>
        public static bool isOn { get; set; }

        //UI
        private Button okayButton;
        private Button cancelButton;
        protected Text textMessage;

        //MODE
        private bool isInfo;

        //ANIMATION
        public bool useAnimation = false;
        /// <summary>
        /// Absolute x offset of the okay button as laid out, used by ShowBoth to put it back at
        /// -xPos beside the cancel button; an authored x of -80 gives 80.
        /// </summary>
        protected float xPos;
        /// <summary>
        /// Records the current button layout so ShowOkayOnly and ShowBoth move the okay button only
        /// when the layout actually changes.
        /// </summary>
        protected bool cancelHidden = false;

        CanvasGroup canvas;
        public bool animateAlpha;
        public RectTransform rectTransform { get; private set; }

        private bool hidden;
        public CurveAnimation animationCurve;

        //Called by runtime
        private void Awake()
        {
            Init();
        }

        public void Init()
        {
            canvas = GetComponent<CanvasGroup>();

            // Fading is used only when a CanvasGroup is present; otherwise only the scale
            // animates.
            animateAlpha = canvas != null;

            okayButton = transform.FindChild("okay_button").GetComponent<Button>();
            xPos = Mathf.Abs(okayButton.image.rectTransform.anchoredPosition.x);

            cancelButton = transform.FindChild("cancel_button").GetComponent<Button>();
            textMessage = transform.FindChild("text").GetComponent<Text>();

            // The lambdas read the event fields at click time, so later changes made by
            // ClearLiteners or AddListeners take effect without registering listeners again.
            okayButton.onClick.AddListener(() => onOkay());
            cancelButton.onClick.AddListener(() => onCancel());
            ClearLiteners();

            transform.localScale = Vector3.zero;
            rectTransform = GetComponent<RectTransform>();
            // Starts closed: Hide(false) resets the events and deactivates the object without
            // animating.
            Hide(false);
        }



        protected void OnAnimate(float curve)
        {
            if (animateAlpha)
            {
                // While hiding, the progress is inverted so the same 0 to 1 progress fades and
                // shrinks the panel; progress 0.25 gives alpha and scale 0.75.
                canvas.alpha = hidden ? 1f - curve : curve;
            }

            float c = hidden ? 1f - curve : curve;
            rectTransform.localScale = new Vector3(c, c, c);
        }

        protected void OnAnimationDidFinish()
        {
            gameObject.SetActive(!hidden);
        }

        protected void Update()
        {
            if (!hidden)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // Info dialogs have no visible cancel button, so Escape confirms instead.
                    if (isInfo) onOkay();
                    else onCancel();
                }

                if (Input.GetKeyDown(KeyCode.Return))
                {
                    onOkay();
                }
            }
        }

        #region MANAGE EVENTS

        /// <summary>
        /// Each event is reset to a single handler that hides the dialog, so every button press
        /// closes it, and callbacks added afterwards run after that Hide. Hide itself calls this
        /// method, but the delegate already being invoked keeps its full list, so the caller's
        /// callback still runs.
        /// </summary>
        public virtual void ClearLiteners()
        {
            onCancel = delegate { Hide(); };
            onOkay = delegate { Hide(); };
        }

        public virtual void AddListeners(System.Action onCancel, System.Action onOkay)
        {
            ClearLiteners();
            this.onCancel += onCancel;
            this.onOkay += onOkay;
        }

        #endregion

        #region SHOW
        /// <summary>
        /// Show the message panel
        /// </summary>
        /// <param name="animate">If active the gameobject will play the curve animation</param>
        public void Show(bool animate = true)
        {
            isOn = true;
            hidden = false;
            gameObject.SetActive(true);

            if (animate && animationCurve != null)
            {
                animationCurve.StartAnimation(OnAnimate, OnAnimationDidFinish);
            }

            else
            {
                // With no animation the end state is applied directly: full scale and alpha, then
                // the active state from OnAnimationDidFinish.
                OnAnimate(1f);
                OnAnimationDidFinish();
            }
        }

        /// <summary>
        /// Only the okay event gets the callback; cancel keeps just hiding the dialog.
        /// </summary>
        public virtual void AddListeners(System.Action onOkay)
        {
            ClearLiteners();
            this.onOkay += onOkay;
        }

        public virtual void ShowInfo(string text)
        {
            ClearLiteners();
            ShowOkayOnly();
            // Returns the panel to its anchor position each time it is shown.
            rectTransform.anchoredPosition = Vector3.zero;
            textMessage.text = text;
            Show(useAnimation);
        }

        public virtual void ShowInfo(string text, System.Action onOkay)
        {
            AddListeners(onOkay);
            ShowOkayOnly();
            rectTransform.anchoredPosition = Vector3.zero;
            textMessage.text = text;
            Show(useAnimation);
        }

        private void ShowOkayOnly()
        {
            isInfo = true;
            // On the first call the okay button moves to x 0 and the cancel button is hidden;
            // later calls do nothing until ShowBoth runs.
            if (!cancelHidden)
            {
                cancelHidden = true;
                RectTransform r = okayButton.image.rectTransform;
                r.anchoredPosition = new Vector2(0, r.anchoredPosition.y);
                cancelButton.gameObject.SetActive(false);
            }
        }

        private void ShowBoth()
        {
            isInfo = false;
            // cancelHidden starts false, so on a fresh dialog this leaves the authored layout
            // unchanged.
            if (cancelHidden)
            {
                cancelHidden = false;
                RectTransform r = okayButton.image.rectTransform;
                r.anchoredPosition = new Vector2(-xPos, r.anchoredPosition.y);
                cancelButton.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Shows a dialog with okay and cancel buttons, handling only the okay button
        /// </summary>
        /// <param name="text">Text Message</param>
        /// <param name="onOkay">OnOk Button press handler</param>
        public void ShowDialog(string text, System.Action onOkay)
        {
            AddListeners(onOkay);
            ShowBoth();
            rectTransform.anchoredPosition = Vector3.zero;
            textMessage.text = text;
            Show(useAnimation);
        }

        /// <summary>
        /// Shows a dialog with okay and cancel buttons keeping the current text
        /// </summary>
        public void ShowDialog()
        {
            // Reuses whatever text textMessage already holds.
            ClearLiteners();
            ShowBoth();
            rectTransform.anchoredPosition = Vector3.zero;
            Show(useAnimation);
        }

        /// <summary>
        /// Shows a dialog menu with cancel and an okay button both
        /// </summary>
        public void ShowDialog(string text, System.Action onOkay, System.Action onCancel)
        {
            AddListeners(onCancel, onOkay);
            ShowBoth();
            rectTransform.anchoredPosition = Vector3.zero;
            textMessage.text = text;
            Show(useAnimation);
        }
        #endregion

        #region HIDE
        public void Hide(bool animate = true)
        {
            ClearLiteners();
            hidden = true;
            if (animate && animationCurve != null)
            {
                animationCurve.StartAnimation(OnAnimate, OnAnimationDidFinish);
            }
            else
            {
                // Without animation only the active state changes; the scale and alpha left by the
                // last animation are kept.
                OnAnimationDidFinish();
            }
            isOn = false;

        }
        #endregion
    }
}
