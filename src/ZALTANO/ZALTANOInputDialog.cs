/*
 * Shows a text prompt with an input field on top of ZALTANOComponent's scale animation, and passes
 * the typed text to a submit callback when the okay button or Return is pressed. Clicks and keys
 * call the onSubmit and onCancel events; each reset leaves one handler that hides the dialog, and
 * ShowDialog adds caller callbacks after it. Hide resets both events. Init must run before
 * ShowDialog, since it finds the child objects and caches the inherited RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace ZALTANO
{
    public class ZALTANOInputDialog : ZALTANOComponent
    {
        //EVENTS
        public static bool isOn { get; set; }

        protected event System.Action onCancel;
        protected event System.Action<string> onSubmit;

        //UI
        private Button okayButton;
        private Button cancelButton;
        private InputField _input;
        public InputField input
        {
            get
            {
                return _input;
            }
        }
        protected Text textMessage;

        //ANIMATION
        protected float xPos;
        protected bool cancelHidden = false;

        public override void Init()
        {
            // Caches the RectTransform that Show, Hide and ShowDialog use.
            base.Init();
            okayButton = transform.FindChild("okay_button").GetComponent<Button>();
            // Saved so ShowBoth can put the okay button back at -xPos after ShowOkayOnly has
            // centered it.
            xPos = Mathf.Abs(okayButton.image.rectTransform.anchoredPosition.x);

            cancelButton = transform.FindChild("cancel_button").GetComponent<Button>();
            _input = transform.FindChild("input").GetComponent<InputField>();
            textMessage = transform.FindChild("text").GetComponent<Text>();

            // Reads the input's text at the moment of the click, not when the listener is added.
            okayButton.onClick.AddListener(() => onSubmit(_input.text));
            cancelButton.onClick.AddListener(() => onCancel());
            ClearLiteners();

            transform.localScale = Vector3.zero;
            // Starts closed: the overridden Hide sets the scale to zero, deactivates the object,
            // clears isOn and resets the events.
            Hide(false);
        }

        protected void Update()
        {
            // hidden is set as soon as Hide begins, so keys are ignored during the closing
            // animation.
            if (!hidden)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    onCancel();
                }

                if (Input.GetKeyDown(KeyCode.Return))
                {
                    onSubmit(_input.text);
                }
            }
        }

        public override void Show(bool animate = true)
        {
            base.Show(animate);
            isOn = true;
        }

        #region MANAGE EVENTS

        public void ClearLiteners()
        {
            // Assignment replaces any caller callbacks. The delegate already running when Hide
            // calls this keeps its list, so a submit callback still runs after the dialog starts
            // hiding.
            onCancel = delegate { Hide(); };
            onSubmit = delegate { Hide(); };
        }

        public virtual void AddListeners(System.Action onCancel, System.Action<string> onSubmit)
        {
            ClearLiteners();
            this.onCancel += onCancel;
            this.onSubmit += onSubmit;
        }
        public virtual void AddListeners(System.Action<string> onSubmit)
        {
            ClearLiteners();
            this.onSubmit += onSubmit;
        }

        #endregion

        #region SHOW
        /// <summary>
        /// Note: it has to be executed after Init()
        /// </summary>
        private void ShowOkayOnly()
        {
            if (!cancelHidden)
            {
                cancelHidden = true;
                RectTransform r = okayButton.image.rectTransform;
                r.anchoredPosition = new Vector2(0, r.anchoredPosition.y);
                cancelButton.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Note: it has to be executed after Init()
        /// </summary>
        private void ShowBoth()
        {
            if (cancelHidden)
            {
                cancelHidden = false;
                RectTransform r = okayButton.image.rectTransform;
                r.anchoredPosition = new Vector2(-xPos, r.anchoredPosition.y);
                cancelButton.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Shows a dialog with okay and cancel buttons, handling only the submit
        /// </summary>
        /// <param name="text">Text Message</param>
        /// <param name="onSubmit">Submit handler receiving the input text</param>
        public void ShowDialog(string text, System.Action<string> onSubmit)
        {
            AddListeners(onSubmit);
            ShowBoth();
            rectTransform.anchoredPosition = Vector3.zero;
            textMessage.text = text;
            // Always animates, unlike ZALTANODialogMenu, which follows useAnimation.
            Show(true);
        }

        /// <summary>
        /// Shows a dialog menu with cancel and an okay button both
        /// </summary>
        public void ShowDialog(string text, System.Action<string> onSubmit, System.Action onCancel)
        {
            AddListeners(onCancel, onSubmit);
            ShowBoth();
            rectTransform.anchoredPosition = Vector3.zero;
            textMessage.text = text;
            Show(true);
        }
        #endregion

        #region HIDE
        public override void Hide(bool animate = true)
        {
            base.Hide(animate);
            isOn = false;
            ClearLiteners();
        }
        #endregion
    }
}
