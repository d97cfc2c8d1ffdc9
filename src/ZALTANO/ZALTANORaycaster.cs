using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ZALTANO
{
    /// <summary>
    /// An element which checks if it is pressed or released. Invokes received methods onPointerDown onPointerUp.
    /// </summary>
    public class ZALTANORaycaster : Text, IPointerDownHandler, IPointerUpHandler
    {
        #region events

        /// <summary>
        /// Invoked when element is pressed.
        /// </summary>
        public Action onPointerDown;
        /// <summary>
        /// Invoked when element is released.
        /// </summary>
        public Action onPointerUp;

        #endregion events

        #region fields

        private UnityEngine.RectTransform m_rect;

        #endregion fields

        #region properties

        public UnityEngine.RectTransform rect
        {
            get
            {
                if (m_rect == null) m_rect = GetComponent<UnityEngine.RectTransform>();
                return m_rect;
            }
        }

        #endregion properties

        #region methods

        public void Press()
        {
            OnPointerUp(null);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (onPointerDown != null) onPointerDown();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (onPointerUp != null) onPointerUp();
        }

        public void RemoveListeners()
        {
            onPointerDown = null;
            onPointerUp = null;
        }

        #endregion methods
    }
}
