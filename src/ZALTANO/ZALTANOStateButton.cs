using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZALTANO
{
    /// <summary>
    /// Button which updates <code>states</code> on clicked. You can create custom state button using <code> class State {}</code>.
    /// </summary>

    public class ZALTANOStateButton : ZALTANOStateImage, IPointerDownHandler, IPointerUpHandler
    {
        public event Action onPointerDown, onPointerUp;
        private Text text;

        public override void Init()
        {
            base.Init();

            text = GetComponentInChildren<Text>();
        }

        /// <summary>
        /// Sets state u using index.
        /// </summary>
        ///
        /// <param name="index">
        /// Index of state in array of states.
        /// </param>
        ///
        /// <param name="animate">
        /// Indicates whether to animate scale and alpha on state change.
        /// </param>

        public override void SetState(int index, bool animate = true)
        {
            base.SetState(index, animate);
            if (text != null)
            {
                text.text = currentState.name;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (onPointerDown != null)
            {
                onPointerDown();
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (onPointerUp != null)
            {
                onPointerUp();
            }
        }
    }
}
