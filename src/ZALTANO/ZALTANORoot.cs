/*
 * Holds the root canvas object and its RectTransform, whose size panels use as the screen area.
 * Instance finds and initializes the object lazily if it is read before Awake runs, and returns
 * null with a warning if none exists.
 */
using UnityEngine;

namespace ZALTANO
{
    /// <summary>
    /// Root of ZALTANO. There should be <code>only one</code> of it's instance in scene.
    /// </summary>
    public class ZALTANORoot : MonoBehaviour
    {
        public RectTransform rectTransform { get; private set; }

        public Vector2 canvasSize
        {
            get { return rectTransform.sizeDelta; }
        }

        private static ZALTANORoot _instance;

        public static ZALTANORoot Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<ZALTANORoot>();
                    if (_instance == null)
                    {
                        Debug.LogWarning("ZALTANORoot not found. Please attach this script to your root canvas object.");
                    }
                    else
                    {
                        _instance.Init();
                    }
                }
                return _instance;
            }
        }

        #region methods

        public void Init()
        {
            // Each call overwrites the static instance, so with several roots the last one to run
            // Init wins.
            _instance = this;
            rectTransform = GetComponent<RectTransform>();
        }

        #endregion methods

        private void Awake()
        {
            Init();
        }
    }
}
