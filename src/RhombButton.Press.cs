/*
 * Button that shrinks while pressed and runs its click listeners on pointer release. Each instance
 * adds a UI sound as its first listener in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public partial class RhombButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public float pressedScale = 0.8f;

	public bool animate = true;
	private RectTransform m_rectTransform;
    private bool inited = false; 

    private event Action m_clickEvent = null;

    public RectTransform rect {
        get {
            if(m_rectTransform == null) {
                m_rectTransform = GetComponent<RectTransform>();
            }
            return m_rectTransform;
        }
    }

	// Use this for initialization
	public void Init () {
	// The inited flag keeps the sound listener from being added twice if Init runs again.
	if(inited == false)
    {
		AddListener(()=>
        {
            Game.Sound.Play(Game.Sound.guiButton);
		});

		m_rectTransform = GetComponent<RectTransform>();
        inited = true;
    }
    }

	void Awake()
	{
		Init();
	}

    public void AddListener(Action action) {
        m_clickEvent += action;
    }

    #region IPointerUpHandler implementation

    /// <summary>
    /// Unity sends pointer-up to the object that received pointer-down, so listeners run even when
    /// the release happens off the button.
    /// </summary>
    public void OnPointerUp (PointerEventData eventData)
    {
		if(animate) {
            transform.localScale = Vector3.one;
		}
        if(m_clickEvent != null) {
            m_clickEvent();
        }
    }

    #endregion

    #region IPointerDownHandler implementation

    public void OnPointerDown (PointerEventData eventData)
    {
		if(animate) {
            transform.localScale = new Vector3(pressedScale, pressedScale, pressedScale);
        }
    }

    

    #endregion

    /// <summary>
    /// Runs the click listeners from code; the event data is never read, so null is acceptable.
    /// </summary>
    public void Press() {
        OnPointerUp(null);
    }
}
