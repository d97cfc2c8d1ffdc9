/*
 * Lets the user drag the horizontal swapper's container with a pointer and picks the item to
 * settle on when released. Pointer down and up come from a ZALTANORaycaster on the container.
 * While dragging, Drag replaces the base update. On release, Swipe chooses the new index from
 * either the drag position or a quick flick's distance before Swap and onSwipe run.
 */
using System;
using UnityEngine;

namespace ZALTANO
{
    /// <summary>
    /// Horizontal swapped masked container which can snap on close mask item on swap.
    /// </summary>

    public class ZALTANOSwipeSelector : ZALTANOHorizontalSwapper
    {
        public event Action<int> onSwipe;

        private bool draggingMask;
        private Vector2 pressedMaskPos;
        private Vector2 pressedMouse;
        private Vector2 mouse
        {
            // Viewport position times screen width over the canvas scale factor, giving canvas
            // units; a 1080-pixel width at scale 1.5 maps x to 0..720.
            get { return Camera.main.ScreenToViewportPoint(Input.mousePosition) * (Screen.width / canvasScale); }
        }

        private float canvasScale;

        [SerializeField]
        [Tooltip("Indicates whether or not item can be swiped based on it's position. Represents the number window size is divided by.")]
        private float swipePositionThreshold = 2;

        #region methods

        protected override void Update()
        {
            if (draggingMask)
            {
                Drag();
            }
            else
            {
                base.Update();
            }
        }

        public override void Init()
        {
            base.Init();

            var rayCaster = container.GetComponent<ZALTANORaycaster>();
            rayCaster.onPointerDown += OnSwipeStart;
            rayCaster.onPointerUp += OnSwipeEnd;

            canvasScale = FindObjectOfType<Canvas>().scaleFactor;
        }

        private void OnSwipeStart()
        {
            touchDuration = 0;
            canMoveToPosition = false;
            pressedMaskPos = container.localPosition;
            pressedMouse = mouse;
            draggingMask = true;
            prevIndex = currentIndex;
        }

        private void OnSwipeEnd()
        {
            canMoveToPosition = true;
            draggingMask = false;
            Swipe();

            if (currentIndex != prevIndex)
            {
                prevIndex = currentIndex;
                reachedPosition = true;
                Swap(currentIndex);
                if (onSwipe != null) onSwipe(currentIndex);
            }
        }

        private void Drag()
        {
            touchDuration += Time.unscaledDeltaTime;
            Vector2 t = container.localPosition;
            float d = pressedMouse.x - mouse.x;
            t.x = pressedMaskPos.x - d;
            // The container target follows the finger from where it was pressed, and the lerp
            // smooths the motion.
            container.localPosition = Vector2.Lerp(container.localPosition, t, Time.unscaledDeltaTime * swapSpeed * 2);
        }

        private void Swipe()
        {
            Vector2 delta = pressedMouse - mouse;

            // Presses longer than 0.3 s settle on the item closest to where the container was
            // dragged.
            if (touchDuration > .3f)
            {
                currentIndex = GetClosestIndex();
            }
            else
            {
                // A flick must travel more than windowSize.x divided by swipePositionThreshold,
                // which is half the window by default.
                if (Mathf.Abs(delta.x) > windowSize.x / swipePositionThreshold)
                {
                    // Each half image width of travel moves one item: with 400-wide images a 500
                    // drag gives 2, and shorter flicks still move 1. Dragging left, a positive
                    // delta, increases the index.
                    int swipeDir = (int)(delta.x / (imageSize.x / 2));

                    if (swipeDir == 0)
                    {
                        swipeDir = delta.x > 0 ? 1 : -1;
                    }

                    currentIndex += swipeDir;
                }
            }
        }

        private float touchDuration;

        #endregion methods
    }
}
