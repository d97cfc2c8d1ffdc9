/*
 * Animates an Image fill toward a target fraction of a total, easing the shown value each frame on
 * unscaled time so it keeps moving while the game is paused. Callers set the goal with
 * SetProgress, SetProgressImmediate or SetComplete. Update then moves the fill, notifies
 * subclasses through onProgressBarUpdated, raises onLoad once the value is within 1% of the
 * target, and can hide the bar half a second later. Init must run first because it finds the child
 * image named progressBar_image.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ZALTANO
{
    /// <summary>
    /// Progress bar which shows <code>currentProgressNormalized</code> value.
    /// </summary>
    public class ZALTANOProgressBar : ZALTANOComponent
    {
        public event Action onLoad;

        [SerializeField]
        protected bool hideOnLoad;

        private Image progressBarImage;

        protected bool loaded;

        [SerializeField]
        [Range(0.1f, 1f)]
        protected float barFillSpeed = .5f;

        /// <summary>
        /// Stored in the same units as _total and read through currentProgress, which clamps it to
        /// 0.._total.
        /// </summary>
        protected float _currentProgress;

        /// <summary>
        /// Fraction of total, from 0 to 1 when set by SetProgress.
        /// </summary>
        [SerializeField]
        protected float _targetProgress;

        [SerializeField]
        protected float _total = 1;

        protected event Action<float> onProgressBarUpdated;

        public float total
        {
            get { return _total; }
            set { _total = value; }
        }

        /// <summary>
        /// A value of current progress divided by total progress.
        /// </summary>
        public float currentProgressNormalized
        {
            // Example: total 200 and current 50 give 0.25; the setter stores 0.25 back as 50.
            get { return currentProgress / _total; }
            set { _currentProgress = _total * value; }
        }

        /// <summary>
        /// A value of current progress normalized divided by target progress.
        /// </summary>
        public float progressToTarget
        {
            // Reaches 1 when the shown value equals the target; a target of 0 with current 0 gives
            // NaN, which never passes the 0.99 check in Update.
            get { return currentProgressNormalized / _targetProgress; }
        }

        /// <summary>
        /// Current progress float value between <code>0</code> and <code>total</code>.
        /// </summary>
        public float currentProgress
        {
            get { return Mathf.Clamp(_currentProgress, 0, _total); }
        }

        #region methods

        /// <summary>
        /// Sets progress to progress float point value.
        /// </summary>
        public void SetProgress(float progress)
        {
            // Example: with total 200, SetProgress(50) gives a target of 0.25; values beyond total
            // clamp to 1. Clearing loaded re-arms onLoad.
            _targetProgress = Mathf.Clamp(progress / total, 0, 1);
            delta = _targetProgress - currentProgressNormalized;
            delta = Mathf.Clamp(delta, 0.1f, 1);
            loaded = false;
        }

        public void SetComplete()
        {
            _currentProgress = total;
            _targetProgress = total;
            progressBarImage.fillAmount = 1;
            loaded = true;
        }

        /// <summary>
        /// Sets progress to point immediatly without lerping of value. Use top assign progress when it is already loaded.
        /// </summary>
        public void SetProgressImmediate(float progress)
        {
            // Unlike SetProgress this neither clamps nor eases; the fill jumps straight to the new
            // value.
            _targetProgress = progress / total;
            _currentProgress = progress;
            progressBarImage.fillAmount = currentProgressNormalized;
            loaded = false;
        }

        public virtual void reset()
        {
            // A target of 1 makes the bar start easing toward full on the next Update unless a new
            // target is set; onLoad listeners are dropped as well.
            _targetProgress = 1;
            _currentProgress = 0;
            progressBarImage.fillAmount = 0;
            loaded = false;

            onLoad = null;
        }

        public void RemoveListeners()
        {
            onLoad = null;
        }

        //Bar update function.
        private void Update()
        {
            if (_targetProgress != _currentProgress)
            {
                // Closes a fixed share of the remaining gap each frame. With barFillSpeed 0.5 at
                // 60 fps the factor is about 0.083, so roughly 8% of the gap closes per frame and
                // the value only approaches the target, which is why completion is tested at 0.99.
                currentProgressNormalized = Mathf.Lerp(currentProgressNormalized, _targetProgress, Time.unscaledDeltaTime * barFillSpeed * 10);
                progressBarImage.fillAmount = currentProgressNormalized;

                if (onProgressBarUpdated != null)
                {
                    onProgressBarUpdated(currentProgressNormalized);
                }
            }
            if (!loaded && progressToTarget >= 0.99f)
            {
                if (onLoad != null)
                {
                    onLoad();
                }

                loaded = true;
            }
            // t counts unscaled seconds after loading; the bar hides once 0.5 s have passed and t
            // resets for the next load.
            if (loaded && hideOnLoad && !hidden)
            {
                t += Time.unscaledDeltaTime;
                if (t >= 0.5f)
                {
                    Hide();
                    t = 0;
                }
            }
        }

        #endregion methods

        public override void Init()
        {
            base.Init();
            loaded = false;
            progressBarImage = transform.FindChild("progressBar_image").GetComponent<Image>();
        }

        private float delta;
        private float t;
    }
}
