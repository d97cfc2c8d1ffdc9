using UnityEngine;
using System.Collections;

namespace ZALTANO
{
    /// <summary>
    /// Basic element with elasticy animation for both show and hide
    /// The animation is done with a curve that you can adjust in the Unity's runtime
    /// </summary>
    public abstract class ZALTANOElement : MonoBehaviour
    {
        [System.Serializable]
        public class InitOptions
        {
            public bool load = false;
            public bool setVisiblePosition = false;
            public bool hide = true;
        }
        [SerializeField] protected InitOptions initializationOptions;

        #region PosSize
        [SerializeField] protected Vector2 visiblePos;
        protected Vector2 hiddenPos;

        protected Vector2 hiddenScale;
        protected Vector2 visibleScale;
        #endregion

        protected Keyframe firstFrame;
        protected Keyframe lastFrame;

        public RectTransform rectTransform { get; private set; }

        [SerializeField] protected AnimationCurve curve = new AnimationCurve(
            new Keyframe(0, 0, 0.0f, 0.0f),    //Reach this point at the half of time. Close to the end, value will grw very fast
            new Keyframe(0.5f, 0.5f, 3f, 3f),
            new Keyframe(1f, 1f, 0.0f, 0.0f));    //Slow time when approching the end

        [Range(0f, 1f)]
        public float animationSpeed = 1f;

        public bool isAnimating { get; private set; }

        public bool hidden { get; private set; }

        public bool disableOnHide = true;

        public event System.Action onPanelWillBeShown;

        protected virtual void Start()
        {
            if (initializationOptions.load) Init();
        }

        protected virtual void Update()
        {
        }

        /// <summary>
        /// Setup everything here.
        /// </summary>
        public virtual void Init()
        {
            rectTransform = GetComponent<RectTransform>();

            firstFrame = curve.keys[0];
            lastFrame = curve.keys[curve.keys.Length - 1];

            if (initializationOptions.setVisiblePosition)
            {
                visiblePos = rectTransform.anchoredPosition;
            }
        }

        /// <summary>
        /// Shows panel. Also toggle on the gameObject
        /// You can choose to animate the transition from hide to visible state
        /// </summary>
        /// <param name="animate">If true animate the transition from hidden to visible</param>
        /// <param name="onFinish">Callback when will finish</param>
        public virtual void Show(System.Action onFinish, bool animate = true)
        {
            hidden = false;
            gameObject.SetActive(true);
            if (onPanelWillBeShown != null) onPanelWillBeShown();
            if (animate)
            {
                StopAllCoroutines();
                StartCoroutine(Animate(onFinish));
            }
            else
            {
                onFinish();
                OnAnimationFinish();
            }
        }

        /// <summary>
        /// Shows panel. Also toggle on the gameObject
        /// You can choose to animate the transition from hide to visible state
        /// </summary>
        /// <param name="animate">If true animate the transition from hidden to visible</param>
        public virtual void Show(bool animate = true)
        {
            Show(() => { }, animate);
        }

        public virtual void OnAnimationFinish()
        {
            if (hidden && disableOnHide) gameObject.SetActive(false);
        }

        /// <summary>
        /// On hide check if was animated. If so animate the outcome (toward minimum scale rsult 0)
        /// Also disable the gameObject after.
        /// </summary>
        /// <param name="animate">If true hide will play the animation as well</param>
        /// <param name="onFinish">Callback after the animation was finished</param>
        public virtual void Hide(System.Action onFinish, bool animate = true)
        {
            hidden = true;
            if (animate && gameObject.activeSelf)
            {
                StopAllCoroutines();
                StartCoroutine(Animate(onFinish));
            }
            else
            {
                onFinish();
                OnAnimationFinish();
            }
        }

        /// <summary>
        /// On hide check if was animated. If so animate the outcome (toward minimum scale rsult 0)
        /// Also disable the gameObject after.
        /// </summary>
        /// <param name="animate">If true hide will play the animation as well</param>
        public virtual void Hide(bool animate = true)
        {
            Hide(() => { }, animate);
        }

        /// <summary>
        /// Start a fly in animation without setting this gameObject as active
        /// </summary>
        /// <param name="onFinish"></param>
        public void StartAnimation(System.Action onFinish)
        {
            StartCoroutine(Animate(onFinish));
        }

        public virtual void OnAnimationPlay(float value, float time)
        {
        }

        private IEnumerator Animate(System.Action onFinish)
        {
            float t = firstFrame.time;
            isAnimating = true;
            while (t <= animationSpeed)
            {
                OnAnimationPlay(curve.Evaluate(t / animationSpeed), t);
                t += Time.unscaledDeltaTime;
                yield return null;
            }
            OnAnimationPlay(1f, lastFrame.time);
            onFinish();
            OnAnimationFinish();
            isAnimating = false;
        }
    }
}
