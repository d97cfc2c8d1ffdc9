/*
 * Builds a single-choice group from the ZALTANOToggle components on the direct children of a child
 * named radios. It turns off each toggle's own click behaviour and routes its pointer-down to
 * SetRadio. SetRadio moves the on state from the old index to the new one and reports the index
 * through onRadioSwitch.
 */
using System;
using UnityEngine;

namespace ZALTANO
{
    /// <summary>
    /// Radiobutton animation element. Animation each child ZALTANO toggle.
    /// </summary>
    public class ZALTANORadio : ZALTANOElement
    {
        /// <summary>
        /// Serialized starting selection; after Init it tracks the selected index.
        /// </summary>
        [SerializeField]
        private int _current;

        public int count { get; private set; }

        private ZALTANOToggle[] radioButtons;

        public System.Action<int> onRadioSwitch;

        public int selectedIndex
        {
            get { return _current; }
        }

        #region methods

        public override void Init()
        {
            base.Init();

            var radioContainer = transform.FindChild("radios");
            if (!radioContainer)
            {
                Debug.LogError(String.Format("Container is missing! Check if there is a child named 'radios' on {0} gameObject.", name));
                return;
            }

            Transform[] children = new Transform[radioContainer.childCount];
            for (int i = 0; i < radioContainer.childCount; i++)
            {
                children[i] = radioContainer.GetChild(i);
            }

            radioButtons = new ZALTANOToggle[children.Length];
            for (int i = 0; i < children.Length; i++)
            {
                var toggle = children[i].GetComponent<ZALTANOToggle>();
                if (!toggle)
                {
                    Debug.LogError(String.Format("ZALTANORaycaster on one of radio button is missing! Check if every direct child of 'radios' container has this component.", name));
                    break;
                }
                toggle.Init();
                // Click toggling is turned off so the group alone decides which toggle is on.
                toggle.toogleOnClick = false;
                toggle.isOn = false;

                // Copied to a local so each closure keeps its own index rather than the shared
                // loop variable.
                int index = i;
                toggle.onPointerDown += () =>
                {
                    SetRadio(index);
                };
                radioButtons[i] = toggle;
            }

            count = children.Length;

            // The initial selection is turned on only if it is within the number of toggles.
            if (_current < radioButtons.Length)
            {
                radioButtons[_current].isOn = true;
            }
        }

        public void SetRadio(int index)
        {
            // Only the upper bound is checked here.
            if (index >= radioButtons.Length)
            {
                Debug.Log(String.Format("Radio index '{1}' is out of range on '{0}'. Use range within value of '{2}'. ", name, index, radioButtons.Length));
                return;
            }

            if (_current != index)
            {
                radioButtons[_current].isOn = false;
                radioButtons[index].isOn = true;
            }

            _current = index;

            // Raised even when the already selected index is chosen again.
            if (onRadioSwitch != null) onRadioSwitch(index);
        }

        #endregion methods
    }
}
