/*
 * Adds a status text line to the progress bar, refreshed from the base class's per-frame
 * onProgressBarUpdated callback. The text shows a whole percentage, or the current value out of
 * the total. In None mode it shows the caption of any load point whose fraction has just been
 * passed, and that point's callback also fires once. Init must find a child named status_text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZALTANO
{
    public class ZALTANOProgressStatusBar : ZALTANOProgressBar
    {
        /// <summary>
        /// A threshold on the normalized progress with a caption and callbacks; loaded marks that
        /// it has fired, so it runs once until reset.
        /// </summary>
        public class LoadPoint
        {
            public string text;
            public float point;

            public bool loaded;

            public LoadPoint(float point, string text, Action onReach)
            {
                this.text = text;
                this.point = point;
                loaded = false;
                this.onReach += onReach;
            }

            private event System.Action onReach;

            public void RaiseEvent()
            {
                if (onReach != null)
                {
                    onReach();
                }
            }

            public void AddListener(System.Action e)
            {
                this.onReach += e;
            }
        }

        private List<LoadPoint> loadPoints = new List<LoadPoint>();

        public enum StatusType
        {
            None,
            Percentage,
            CurrentOutOfTotal
        }

        [SerializeField]
        private StatusType _type;

        public StatusType type
        {
            get { return _type; }
            set { _type = value; }
        }

        [SerializeField]
        private bool useWholeNumbers;

        private Text statusText;

        /// <summary>
        /// Last value written to the text, used to skip rewriting it every frame; -1 forces the
        /// first write.
        /// </summary>
        private float percentage = -1;

        #region methods

        public override void Init()
        {
            base.Init();

            onProgressBarUpdated += OnBarUpdate;
            statusText = transform.FindChild("status_text").GetComponent<Text>();
        }

        public void OnBarUpdate(float current)
        {
            if (type != StatusType.None)
            {
                if (type == StatusType.Percentage)
                {
                    // Truncates rather than rounds, so 0.456 shows as "45 %".
                    if (percentage != (int)(current * 100))
                    {
                        percentage = (int)(current * 100);
                        statusText.text = String.Format("{0} %", percentage);
                    }
                }
                else
                {
                    // Example with total 100 and current 37.6: whole numbers give "38/100",
                    // otherwise "37.6/100.0".
                    float progress = useWholeNumbers ? Mathf.RoundToInt(currentProgress) : currentProgress;
                    if (percentage != progress)
                    {
                        percentage = progress;
                        statusText.text = useWholeNumbers ? String.Format("{0:0}/{1:0}", percentage, _total) : String.Format("{0:0.0}/{1:0.0}", percentage, _total);
                    }
                }
            }
            else
            {
                // The text is cleared on each update and set only by points crossed in this call,
                // so a caption stays until the next bar update. If several points are crossed at
                // once, the last in list order wins.
                statusText.text = string.Empty;
                for (var i = 0; i < loadPoints.Count; i++)
                {
                    var point = loadPoints[i];
                    if (!point.loaded && point.point <= current)
                    {
                        point.loaded = true;
                        point.RaiseEvent();
                        statusText.text = point.text;
                    }
                }
            }
        }

        public override void reset()
        {
            base.reset();
            statusText.text = string.Empty;
            percentage = -1;
            // Re-arms every load point so it fires again on the next fill; the points and their
            // callbacks stay.
            foreach (LoadPoint point in loadPoints) point.loaded = false;
        }

        /// <summary>
        /// Sends <code>System.Action</code> function when reaching a fracture of a <code>ZALTANOProgressStatusBar</code>
        /// </summary>
        public void AddLoadPoint(float point, string text, Action onReach)
        {
            // Load points are checked only in None mode, so adding one switches the status display
            // to None.
            type = StatusType.None;
            loadPoints.Add(new LoadPoint(point, text, onReach));
        }

        public void AddLoadPoint(float point, string text)
        {
            type = StatusType.None;
            loadPoints.Add(new LoadPoint(point, text, () => { }));
        }

        #endregion methods
    }
}
