using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZALTANO
{
    /// <summary>
    /// Image which updates <code>states</code> on clicked. You can create custom state image using <code> class State {}</code>.
    /// </summary>
    public class ZALTANOStateImage : ZALTANOElement
    {
        /// <summary>
        /// Index of currently active state.
        /// </summary>
        public int currentStateIndex { get; private set; }
        /// <summary>
        /// A state currently active in the <code>state</code> array.
        /// </summary>
        public State currentState
        {
            get
            {
                currentStateIndex = Mathf.Clamp(currentStateIndex, 0, states.Count - 1);
                return states[currentStateIndex];
            }
        }

        [Serializable]
        public class State
        {
            public string name;
            public Sprite icon;
        }

        /// <summary>
        /// Determines whether image fades out.
        /// </summary>
        public bool fadeOut;

        /// <summary>
        /// An array of states.
        /// </summary>
        public List<State> states;

        /// <summary>
        /// An enum for easier states managment.
        /// </summary>
        public System.Enum state;

        protected Image image;

        [Range(0f, 1f)]
        public float swapStateSpeed = .5f;

        public override void Init()
        {
            base.Init();
            image = GetComponent<Image>();
        }

        #region methods

        protected override void Update()
        {
            base.Update();
            if (Application.isEditor && Input.GetKeyDown(KeyCode.Space))
            {
                currentStateIndex++;
                if (currentStateIndex == states.Count)
                {
                    currentStateIndex = 0;
                }
                SetState(currentStateIndex);
            }
        }

        /// <summary>
        /// Sets state by index.
        /// </summary>
        ///
        /// <param name="index">
        /// Index of state in array of states.
        /// </param>
        ///
        /// <param name="animate">
        /// Indicates whether to animate scale and alpha on state change.
        /// </param>

        public virtual void SetState(int index, bool animate = true)
        {
            if (animationSpeed == 0)
            {
                animate = false;
            }
            currentStateIndex = index;
            if (animate)
            {
                StopAllCoroutines();
                StartCoroutine(SwapState(index));
            }
            else
            {
                rectTransform.localScale = new Vector3(1, 1, 1);
                Color c = image.color;
                c.a = 1;
                image.color = c;
                image.sprite = currentState.icon;
            }
        }

        /// <summary>
        /// Sets state by name.
        /// </summary>
        ///
        /// <param name="name">
        /// Name of state in array of states.
        /// </param>
        ///
        /// <param name="animate">
        /// Indicates whether to animate scale and alpha on state change.
        /// </param>

        public virtual void SetState(string name, bool animate = true)
        {
            if (animationSpeed == 0)
            {
                animate = false;
            }
            var index = states.FindIndex(s => s.name == name);
            if (index < 0)
            {
                Debug.Log(String.Format("Wrong state name: \"{0}\" on {1}", name, transform.name));
                return;
            }
            if (animate)
            {
                StopAllCoroutines();
                StartCoroutine(SwapState(index));
            }
            else
            {
                SetState(index, false);
            }
        }

        private IEnumerator SwapState(int index)
        {
            Vector3 zero = Vector3.zero;

            Vector3 one = new Vector3(1, 1, 1);

            float t = 0;

            while (rectTransform.localScale.x > 0.01f)
            {
                t += Time.unscaledDeltaTime * 50 * swapStateSpeed;

                rectTransform.localScale = Vector3.Lerp(rectTransform.localScale, zero, t);

                if (fadeOut)
                {
                    float a = Mathf.Lerp(image.color.a, 0, t);

                    Color c = image.color;
                    c.a = a;
                    image.color = c;
                }
                yield return null;
            }

            SetState(index, false);
            t = firstFrame.time;

            while (rectTransform.localScale.x < 1f)
            {
                t += Time.unscaledDeltaTime * 30 * swapStateSpeed;

                rectTransform.localScale = Vector3.Lerp(rectTransform.localScale, one, t);

                if (fadeOut)
                {
                    float a = Mathf.Lerp(image.color.a, 1, t);

                    Color c = image.color;
                    c.a = a;
                    image.color = c;
                }
                yield return null;
            }
        }

        #endregion methods
    }
}
