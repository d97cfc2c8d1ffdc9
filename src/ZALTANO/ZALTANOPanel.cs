/*
 * Slides, scales and optionally fades a RectTransform panel in and out of the root canvas. It
 * builds on the show and hide animation of ZALTANOElement: start and end values are filled in
 * before each base call and applied per frame in OnAnimationPlay. Panels marked chainedMenu act as
 * one navigation chain, with a static current panel that is hidden toward the opposite side
 * whenever another is shown. The outgoing panel may be pushed onto a static history list that
 * ShowPrevious pops. Hidden positions come from the size of the ZALTANORoot rect, so a root must
 * exist before showing or hiding.
 */
using UnityEngine;

namespace ZALTANO
{
    [RequireComponent(typeof(RectTransform))]
    public class ZALTANOPanel : ZALTANOElement
    {
        /// <summary>
        /// Optional toggle kept in sync from Init: its state is set from the initial hide option,
        /// and switching it calls Show or Hide.
        /// </summary>
        [SerializeField]
        private ZALTANOToggle visibilityToggle;

        [SerializeField]
        private bool chainedMenu = true;

        /// <summary>
        /// Side the panel enters from and leaves toward; Show rewrites this on the outgoing current
        /// panel, so it does not keep its Inspector value.
        /// </summary>
        public Side hiddenPosition;
        // animation
        public bool animateAlpha;
        public bool animateScale = true;
        public bool animatePosiiton = true;

        /// <summary>
        /// Scale used when showFromMaxScale or growOnHide is set; with the default of 5 the panel
        /// zooms from or to five times its size.
        /// </summary>
        public Vector3 maxScale = new Vector3(5f, 5f, 5f);
        private Vector2 fromPos;
        private Vector2 toPos;

        private Vector2 fromScale;
        private Vector2 toScale;

        private CanvasGroup canvas;

        /// <summary>
        /// Static, so one subscriber hears every panel that starts showing; raised before any chain
        /// or position change in Show.
        /// </summary>
        public static event System.Action<ZALTANOPanel> onStartShowing;

        public bool showBackButton;
        public bool growOnHide;
        public bool showFromMaxScale;
        public bool putInHistory;
        /// <summary>
        /// Shared by all panels; Show appends outgoing panels and ShowPrevious pops the newest,
        /// trimming the list to three entries only there.
        /// </summary>
        protected static System.Collections.Generic.List<ZALTANOPanel> history = new System.Collections.Generic.List<ZALTANOPanel>();

        public static ZALTANOPanel current { get; protected set; }

        /// <summary>
        /// Newest history entry; the List indexer throws when history is empty, so callers check
        /// Count first as ShowPrevious does.
        /// </summary>
        public static ZALTANOPanel previous
        {
            get { return history[history.Count - 1]; }
        }

        private Vector2 mainRectSize
        {
            get { return ZALTANORoot.Instance.rectTransform.sizeDelta; }
        }

        /// <summary>
        /// Animation speed given to every chainedMenu panel in Init, replacing its own setting.
        /// </summary>
        private static float commonSpeed = 0.3f;
        public static void ClearHistory()
        {
            history.Clear();
        }

        #region methods

        public override void Init()
        {
            base.Init();

            rectTransform.anchoredPosition = Vector2.zero;

            if (animateScale && chainedMenu)
            {
                rectTransform.anchoredPosition = Vector3.zero;
            }

            // hiddenPos starts at the centre; when animatePosiiton is off SetHiddenPosition
            // returns early and it stays there.
            hiddenPos = rectTransform.anchoredPosition;

            // Invoke calls the method by name after 0.1 seconds, so renaming SetHiddenPosition
            // would silently stop this call.
            Invoke("SetHiddenPosition", 0.1f);

            canvas = GetComponent<CanvasGroup>();

            if (chainedMenu)
            {
                animationSpeed = commonSpeed;
            }
            if (visibilityToggle)
            {
                visibilityToggle.isOn = !initializationOptions.hide;
                visibilityToggle.onToggleChanged += ToggleVisibility;
            }
            // Hide(false) applies the hidden state without animating.
            if (initializationOptions.hide)
            {
                Hide(false);
            }
            // Without a CanvasGroup alpha animation is switched off so OnAnimationPlay never
            // writes to a null canvas.
            if (!canvas)
            {
                animateAlpha = false;
            }

            // Easing curve from 0 to 1 with flat ends and a slope of 3 through the midpoint, so
            // motion starts and ends slowly and is fastest halfway.
            curve = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(0.5f, 0.5f, 3, 3), new Keyframe(1, 1, 0, 0));
        }

        private void ToggleVisibility(bool show)
        {
            if (show)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// Pops the newest panel and shows it again only if its putInHistory field is set. Passing
        /// putInHistory false keeps the panel being left out of the history, so stepping back does
        /// not queue it to be returned to.
        /// </summary>
        public static void ShowPrevious()
        {
            if (history.Count > 0)
            {
                var panel = previous;
                history.RemoveAt(history.Count - 1);

                if (panel.putInHistory)
                {
                    panel.Show(() => { }, putInHistory: false);
                }

                // Keeps at most three entries after each back step, dropping the oldest first.
                while (history.Count > 3)
                {
                    history.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Calculates panel's hidden position.
        /// </summary>
        public void SetHiddenPosition()
        {
            // Offsets by the full width or height of the root rect so the panel sits just outside
            // it; with a 1080×1920 root, Top gives (0, 1920) and Left gives (-1080, 0).
            if (!animatePosiiton)
            {
                return;
            }

            switch (hiddenPosition)
            {
                case Side.Top:
                    hiddenPos = new Vector2(0, mainRectSize.y);
                    break;

                case Side.Bottom:
                    hiddenPos = new Vector2(0, -mainRectSize.y);
                    break;

                case Side.Left:
                    hiddenPos = new Vector2(-mainRectSize.x, 0);
                    break;

                case Side.Right:
                    hiddenPos = new Vector2(mainRectSize.x, 0);
                    break;
            }
        }

        /// <summary>
        /// Returns the opposite side; any value not listed falls back to Bottom.
        /// </summary>
        public static Side FlipSide(Side side)
        {
            switch (side)
            {
                case Side.Top: return Side.Bottom;

                case Side.Bottom: return Side.Top;

                case Side.Left: return Side.Right;

                case Side.Right: return Side.Left;
            }
            return Side.Bottom;
        }

        /// <summary>
        /// value is the blend factor passed by the base animation. While hiding, alpha runs the
        /// other way from 1 to 0, and position and scale follow the from/to pairs that Show or Hide
        /// captured.
        /// </summary>
        public override void OnAnimationPlay(float value, float time)
        {
            if (animateAlpha)
            {
                canvas.alpha = hidden ? 1.0f - value : value;
            }
            if (animatePosiiton)
            {
                rectTransform.anchoredPosition = Vector3.Lerp(fromPos, toPos, value);
            }
            if (animateScale)
            {
                transform.localScale = Vector3.Lerp(fromScale, toScale, value);
            }
        }

        protected virtual void OnStartShowing()
        {
            if (onStartShowing != null)
            {
                onStartShowing(this);
            }
        }

        /// <summary>
        /// Shows panel.
        /// </summary>
        ///
        /// <param name="onFinish">
        /// Function to be invoked when show animation finished.
        /// </param>

        public void Show(System.Action onFinish, bool animate = true, bool putInHistory = true)
        {
            OnStartShowing();

            if (chainedMenu)
            {
                if (current != null)
                {
                    // The outgoing panel leaves on the side opposite this panel's entry, so a
                    // panel entering from Right pushes the current one out to the Left.
                    current.hiddenPosition = FlipSide(hiddenPosition);
                    current.Hide(animate);
                    // This putInHistory is the parameter, deciding whether the outgoing panel is
                    // recorded; it shadows the field of the same name that ShowPrevious reads.
                    if (putInHistory) history.Add(current);
                }

                current = this;
            }

            SetHiddenPosition();

            // Snapping to hiddenPos first makes every show start off-screen on the chosen side,
            // even if the panel was mid-hide.
            rectTransform.anchoredPosition = hiddenPos;

            if (animatePosiiton || animateScale)
            {
                if (animatePosiiton)
                {
                    fromPos = rectTransform.anchoredPosition;
                    toPos = visiblePos;
                }
                if (animateScale)
                {
                    // With showFromMaxScale the panel zooms in from maxScale; otherwise it grows
                    // from its current scale, which is zero after a completed hide.
                    transform.localScale = showFromMaxScale ? maxScale : transform.localScale;
                    fromScale = transform.localScale;
                    toScale = new Vector3(1, 1, 1);
                }
            }

            base.Show(onFinish, animate);
        }

        /// <summary>
        /// Starts from the current position and scale, so hiding mid-show animates from where the
        /// panel is now.
        /// </summary>
        public override void Hide(System.Action onFinish, bool animate = true)
        {
            SetHiddenPosition();

            if (animatePosiiton || animateScale)
            {
                if (animatePosiiton)
                {
                    fromPos = rectTransform.anchoredPosition;
                    toPos = hiddenPos;
                }
                if (animateScale)
                {
                    fromScale = transform.localScale;
                    // growOnHide zooms the panel past full size toward maxScale instead of
                    // shrinking it to zero.
                    toScale = growOnHide ? maxScale : Vector3.zero;
                }
            }

            base.Hide(onFinish, animate);
        }

        /// <summary>
        /// The parameterless overloads forward to the callback versions with an empty callback.
        /// </summary>
        public override void Show(bool animate = true)
        {
            Show(() => { }, animate);
        }

        public override void Hide(bool animate = true)
        {
            Hide(() => { }, animate);
        }

        //Called when element shows or hidden completely.
        public override void OnAnimationFinish()
        {
            // Snaps to exact end values after the animation; the hidden scale is always zero, so a
            // panel that grew toward maxScale with growOnHide ends at zero here.
            Vector2 pos = hidden ? hiddenPos : visiblePos;
            Vector3 scale = hidden ? Vector3.zero : new Vector3(1f, 1f, 1f);

            if (animatePosiiton)
            {
                rectTransform.anchoredPosition = pos;
            }
            if (animateScale)
            {
                transform.localScale = scale;
            }

            base.OnAnimationFinish();
        }

        #endregion methods
    }
}
