/*
 * Lays out one image per entry in a horizontal strip inside a mask and slides the strip so the
 * entry at currentIndex sits in view, stepping with the A and D keys or SwipeLeft and SwipeRight.
 * Init needs a child hierarchy of mask, container and template image, each the first child of the
 * one before. PlaceImages then clones the template for entries without a rect. Changing the index
 * only raises onObjectSwap; the sliding is done each frame in Update by MoveToPosition, which
 * eases the container toward that index's offset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZALTANO
{
    /// <summary>
    /// Scripted class handler that allow user to cycle though an array of objects
    /// </summary>
    public class ZALTANOHorizontalSwapper : ZALTANOElement
    {
        #region STRUCTURES
        /// <summary>
        /// Template to setup the swapper items
        /// </summary>
        [Serializable]
        public class SwapObject
        {
            public object obj
            {
                get; set;
            }

            public int index
            {
                get; set;
            }

            /// <summary>
            /// Id of this object
            /// </summary>
            public string name;

            /// <summary>
            /// The assigned sprite
            /// </summary>
            public Sprite icon;

            /// <summary>
            /// This object rect
            /// </summary>
            public RectTransform rect;

            /// <summary>
            /// An empty name is replaced by the icon's name when an icon is given; a null name
            /// stays null.
            /// </summary>
            public SwapObject(object obj, Sprite icon, string name = "")
            {
                this.obj = obj;
                this.icon = icon;
                if (name == string.Empty) if (icon != null) name = icon.name;
                this.name = name;
            }
        }
        #endregion

        [SerializeField] private List<SwapObject> _objects;
        public int selectedIndex
        {
            get
            {
                return currentIndex;
            }
        }
        public object selectedObject
        {
            get
            {
                // Reads the entry at currentIndex, so the list must not be empty.
                return _objects[selectedIndex].obj;
            }
        }
        public List<SwapObject> objects
        {
            get
            {
                return _objects;
            }
        }

        /// <summary>
        /// Scales the per-frame Lerp factor in MoveToPosition; larger values close the gap faster.
        /// </summary>
        [SerializeField] protected float swapSpeed = 10f;

        [SerializeField] protected float reachEventOffset = 0.5f;

        protected RectTransform maskRect;
        protected RectTransform container;

        /// <summary>
        /// The rect to create image from
        /// </summary>
        protected RectTransform rectPrefab;
        protected int _currentIndex;
        public int currentIndex
        {
            get { return _currentIndex; }
            set
            {
                // Keeps the index within the list: setting 7 on a 3-item list stores 2, and -1
                // stores 0.
                value = Mathf.Clamp(value, 0, objects.Count - 1);
                _currentIndex = value;
            }
        }

        public bool isFirstItem
        {
            get
            {
                return currentIndex == 0;
            }
        }

        public bool isLastItem
        {
            get
            {
                return currentIndex == objects.Count - 1;
            }
        }

        public bool isInTheMiddle
        {
            get
            {
                return !isFirstItem && !isLastItem;
            }
        }

        protected Vector2 imageSize;
        protected Vector2 windowSize;

        public event System.Action<int> onObjectSwap;

        protected bool canMoveToPosition;
        protected bool reachedPosition;

        protected int prevIndex;

        /// <summary>
        /// Candidate indexes for GetClosestIndex, which sorts this array in place by distance, so
        /// its order changes after each call.
        /// </summary>
        private int[] indexes;

        protected override void Update()
        {
            if (canMoveToPosition)
            {
                MoveToPosition();
            }
            if (Input.GetKeyDown(KeyCode.A))
            {
                SwipeLeft();
            }
            if (Input.GetKeyDown(KeyCode.D))
            {
                SwipeRight();
            }
        }

        public T GetObject<T>()
        {
            return (T)_objects[selectedIndex].obj;
        }

        /// <summary>
        /// Adds the object to the array and to the image board
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="icon"></param>
        public void AddObject(object obj, Sprite icon, RectTransform rect = null)
        {
            SwapObject o = new SwapObject(obj, icon);
            o.rect = rect;
            _objects.Add(o);
            // Before Init the array is null and Init builds it from the whole list; after Init it
            // grows by one slot holding the new entry's index.
            if (indexes != null)
            {
                Array.Resize(ref indexes, _objects.Count);
                indexes[_objects.Count - 1] = _objects.Count - 1;
            }
        }

        public override void Init()
        {
            base.Init();
            prevIndex = currentIndex;
            // Lets Update start easing the container toward currentIndex from the next frame.
            canMoveToPosition = true;
            maskRect = transform.GetChild(0).GetComponent<RectTransform>();
            container = maskRect.transform.GetChild(0).GetComponent<RectTransform>();
            rectPrefab = container.transform.GetChild(0).GetComponent<RectTransform>();
            indexes = new int[objects.Count];
            for (int i = 0; i < indexes.Length; i++)
            {
                indexes[i] = i;
            }
            PlaceImages();
        }

        public void PlaceImages()
        {
            // Each image takes the swapper's own rect size; width 100 with 3 entries makes the
            // strip 300 wide.
            imageSize = new Vector2(rectTransform.rect.width, rectTransform.rect.height);
            float windowX = imageSize.x * _objects.Count;
            windowSize = GetComponent<RectTransform>().sizeDelta;
            container.sizeDelta = imageSize;
            maskRect.sizeDelta = imageSize;
            bool pristine = false;
            for (int i = 0; i < _objects.Count; i++)
            {
                SwapObject sO = _objects[i];
                // Entries that came with a rect are reused; the others get a copy of the template
                // showing their icon.
                if (sO.rect == null)
                {
                    pristine = true;
                    sO.rect = GameObject.Instantiate(rectPrefab);
                    sO.rect.gameObject.SetActive(true);
                    //Update its sprite
                    Image image = sO.rect.GetComponent<Image>();
                    if (image) image.sprite = sO.icon;
                }
                sO.rect.SetParent(container.transform);
                sO.rect.localScale = new Vector3(1, 1, 1);

                // Entry i is placed at -windowX/2 + width + width*i; with width 100 and 3 entries
                // that gives x -50, 50 and 150.
                sO.rect.localPosition = new Vector2(-(windowX / 2f) + imageSize.x + (imageSize.x * i), 0);
                sO.index = i;
                _objects[i] = sO;
            }
            container.sizeDelta = new Vector2(windowX, imageSize.y);
            container.localPosition = new Vector2(-imageSize.x / 2f, 0);
            // The template stays visible only if no entry needed a copy of it.
            rectPrefab.gameObject.SetActive(!pristine);
        }

        public void SetCurrent(int index)
        {
            currentIndex = index;
        }

        public void SwipeRight()
        {
            // Stops at the last entry; the index change alone starts the slide, because
            // MoveToPosition reads currentIndex every frame.
            if (currentIndex < _objects.Count - 1)
            {
                currentIndex++;
                Swap(currentIndex);
            }
        }
        public void SwipeLeft()
        {
            if (currentIndex > 0)
            {
                currentIndex--;
                Swap(currentIndex);
            }
        }


        /// <summary>
        /// Returns the closes index
        /// </summary>
        /// <returns></returns>
        public int GetClosestIndex()
        {
            Array.Sort(indexes, (a, b) =>
            {
                // Distance from the container's x to the x that MoveToPosition targets for index
                // a.
                float distanceA = Math.Abs(container.localPosition.x - (-(imageSize.x / 2f) - a * imageSize.x));
                return distanceA.CompareTo(Math.Abs(container.localPosition.x - (-(imageSize.x / 2f) - b * imageSize.x)));
            });
            // After sorting, the first element is the index with the nearest target: with width
            // 100 the targets are -50, -150 and -250, so a container x of -140 picks 1.
            return indexes[0];
        }

        private void MoveToPosition()
        {
            Vector3 finalPos = container.localPosition;
            // Target offset for the current index: with width 100, index 0 gives -50 and index 2
            // gives -250, one image width per step.
            finalPos.x = -(imageSize.x / 2f) - currentIndex * imageSize.x;

            float dif = Mathf.Abs(container.localPosition.x - finalPos.x);

            if (dif > 0.001f)
            {
                // Covers a fraction of the remaining distance each frame; at swapSpeed 10 and a
                // 0.016 s frame that is 16%, so the motion slows as it nears the target.
                container.localPosition = Vector2.Lerp(container.localPosition, finalPos, Time.unscaledDeltaTime * swapSpeed);
            }
            else
            {
                reachedPosition = false;
            }
        }

        protected void Swap(int index)
        {
            // Only notifies listeners with the new index; nothing here moves the strip.
            if (onObjectSwap != null) onObjectSwap(index);
        }
    }
}
