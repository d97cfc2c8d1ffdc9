/*
 * Turns UI pointer down and up into events and, while the pointer is held, raises onPointerStay
 * once per frame from Update.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace ZALTANO
{
    public class ZALTANOButton : ZALTANOComponent, IPointerDownHandler, IPointerUpHandler
    {
        public event System.Action onPointerDown;
        public event System.Action onPointerUp;
        public event System.Action onPointerStay;

        /// <summary>
        /// Set between OnPointerDown and OnPointerUp and checked by Update every frame.
        /// </summary>
        private bool pressed = false;

        public override void Init()
        {
            base.Init();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            pressed = true;
            onPointerDown?.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            pressed = false;
            onPointerUp?.Invoke();
        }

        private void Update()
        {
            if (pressed)
                onPointerStay?.Invoke();
        }
    }
}
