/*
 * Pops a panel out of the position of popupOrigin, growing it from zero to full scale at its
 * visible position. On hide it shrinks back into that origin, and the base element drives the
 * frame-by-frame blend through OnAnimationPlay.
 */
using UnityEngine;

namespace ZALTANO
{
    /// <summary>
    /// ZALTANO panel which can be used as popup which disappear and pops up. 
    /// </summary>
	public class ZALTANOPopup : ZALTANOElement
	{
        /// <summary>
        /// Must be assigned, since both Show and Hide read its anchoredPosition.
        /// </summary>
        [SerializeField] protected RectTransform popupOrigin;

        private Vector3 toScale, fromScale, fromPos, toPos;

        public void Toggle()
        {
            if (hidden) Show();
            else Hide();
        }

        public override void Show(bool animate = true)
        {
            fromPos = popupOrigin.anchoredPosition;
            toPos = visiblePos;

            toScale = new Vector3(1, 1, 1);
            fromScale = Vector3.zero;
            transform.localScale = fromScale;

            base.Show(animate);
        }

        public override void Hide(bool animate = true)
        {
            // Starts from the current position and scale, so a hide reverses smoothly from any
            // point of a show.
            fromPos = rectTransform.anchoredPosition;
            toPos = popupOrigin.anchoredPosition;

            toScale = Vector3.zero;
            fromScale = transform.localScale;

            base.Hide(animate);
        }

        //Called when animation in progress.
        public override void OnAnimationPlay(float value, float time)
        {
            transform.localScale = Vector3.Lerp(fromScale, toScale, value);
            rectTransform.anchoredPosition = Vector3.Lerp(fromPos, toPos, value);
        }
    }
}
