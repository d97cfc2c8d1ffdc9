/*
 * Scales a UI object between zero and full size to show and hide it, using a coroutine that
 * samples an easing curve over appearSpeed seconds of unscaled time. Init must run first, either
 * from Awake when loadOnAwake is set or from a caller, because Show, Hide and Move all use the
 * cached RectTransform. Subclasses can follow each animation frame by overriding OnAnimate.
 */
using UnityEngine;
using System.Collections;

namespace ZALTANO
{
    /// <summary>
    /// Handles animate an object to show and hide
    /// </summary>
    public class ZALTANOComponent : MonoBehaviour
    {
        //HIDE & SHOW
        public bool hidden { get; protected set; }
        /// <summary>
        /// Flat at both ends with a slope of 3 through (0.5, 0.5), so the scale changes slowly at
        /// the start and end and fastest in the middle.
        /// </summary>
        [SerializeField] private AnimationCurve curve = new AnimationCurve(
            new Keyframe(0, 0, 0.0f, 0.0f),
            new Keyframe(0.5f, 0.5f, 3f, 3f),
            new Keyframe(1f, 1f, 0.0f, 0.0f));
        /// <summary>
        /// Length of a transition in seconds of unscaled time; Move divides elapsed time by it to
        /// get the curve input.
        /// </summary>
        [Range(0f, 1f)] [SerializeField] private float appearSpeed = 0.5f;

        //CONFIGURATION
        [SerializeField] private bool _loadOnAwake = false;
        private RectTransform _rect;

        protected bool initialized;

        //PROPERTIES
        public bool loadOnAwake
        {
            get
            {
                return _loadOnAwake;
            }

            set
            {
                _loadOnAwake = value;
            }
        }

        public RectTransform rectTransform
        {
            get
            {
                return _rect;
            }
        }

        #region MonoBehaviour

        public void Awake()
        {
            if (_loadOnAwake)
            {
                Init();
            }
        }
        #endregion

        // Load any setting here
        public virtual void Init()
        {
            if (!initialized)
            {
                _rect = GetComponent<RectTransform>();
                initialized = true;
            }
        }

        /// <summary>
        /// Show the gameObject and play animation
        /// </summary>
        /// <param name="animate">If true use curves to animate objects</param>
        public virtual void Show(bool animate = true)
        {
            gameObject.SetActive(true);
            hidden = false;
            // Moves the object to the end of its parent's children so it draws above its siblings
            // in a UI layout.
            transform.SetAsLastSibling();
            if (animate && gameObject.activeSelf)
            {
                // Stopping any running transition first lets a reversal start from the current
                // scale instead of fighting the old coroutine.
                StopAllCoroutines();
                StartCoroutine(Move(Vector3.one, delegate { }));
            }

            else
            {
                _rect.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Hides the gameObject and play animation
        /// </summary>
        /// <param name="animate">If true use curve to animate ouput and softly hides the object</param>
        public virtual void Hide(bool animate = true)
        {
            hidden = true;
            // A coroutine cannot run on an inactive object, so an object that is already inactive
            // takes the immediate path.
            if (animate && gameObject.activeSelf)
            {
                StopAllCoroutines();
                StartCoroutine(Move(Vector3.zero, () => gameObject.SetActive(false)));
            }

            else
            {
                _rect.localScale = Vector3.zero;
                gameObject.SetActive(false);
            }
        }

        protected virtual void OnAnimate(float curve, float time)
        {

        }

        IEnumerator Move(Vector3 targetScale, System.Action onFinish)
        {
            var scale = _rect.localScale;
            float t = 0;
            while (t <= appearSpeed)
            {
                // Example: with appearSpeed 0.5 and t 0.25 the curve is sampled at 0.5 and returns
                // 0.5, so the scale is halfway from the start to the target.
                var c = curve.Evaluate(t / appearSpeed);
                _rect.localScale = Vector3.Lerp(scale, targetScale, c);
                // Unscaled time keeps the transition running while Time.timeScale is 0.
                t += Time.unscaledDeltaTime;
                OnAnimate(c, t);
                yield return null;
            }
            // The loop can end just short of the final curve value, so the scale is set exactly
            // before the callback, which for Hide deactivates the object.
            _rect.localScale = targetScale;
            onFinish();
        }
    }
}
