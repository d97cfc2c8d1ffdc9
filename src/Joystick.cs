/*
 * An on-screen touch joystick. Awake decides whether the stick sits on the left or right half of
 * the screen. Update picks up a touch on that half and drags the stick circle to it, clamped to
 * the radius. The circle's offset divided by the radius is stored as the value that delta returns,
 * and SetDelta can overwrite it. When no touch is held, the circle eases back to the center.
 */
using UnityEngine;

public class Joystick : MonoBehaviour
{
    [SerializeField]
    private RectTransform _stickCircle;
    [SerializeField]
    private RectTransform _stickRoot;

    [SerializeField]
    private float _joystickRadius;
    [SerializeField]
    private float _deltaDampRatio;
    [SerializeField]
    private bool _placeJoystickOnTouch;

    private bool _dragging = false;
    private int _touchIndex;
    private int _fingerId;
    private Vector2 _pressedPos;
    private Vector2 _delta;
    private Vector2 _lastDelta;
    private bool onLeft;

    public Vector2 delta
    {
        get
        {
            return _lastDelta;
        }
    }

    
    private static Joystick _instance;
    /// <summary>
    /// If Instance is read before Awake has run, it falls back to searching the scene.
    /// </summary>
    public static Joystick Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<Joystick>();
            }

            return _instance;
        }
    }

    void OnDisable()
    {
        _dragging = false;
    }

    void Awake() 
    {
        _instance = this;

        // The side is decided once from the root's screen x position and is not checked again.
        onLeft = _stickRoot.position.x < Screen.width * 0.5f;
    }

    bool IsOnJoystickSide(Vector2 point) 
    {
        // A touch exactly on the screen's midline counts for neither side.
        return (!onLeft && point.x > Screen.width * 0.5f || onLeft && point.x < Screen.width * 0.5f);
    }

    void Update()
    {
        _touchIndex = TouchIndexOf(_fingerId);
        if (!_dragging) // Find Touch
        {
            // The loop does not break, so when several touches are on the joystick side, the last
            // one found is used.
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch t = Input.GetTouch(i);

                if (t.phase == TouchPhase.Began || t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary)
                {
                    if (IsOnJoystickSide(t.position))
                    {
                        _touchIndex = i;
                        _fingerId = t.fingerId;
                        _pressedPos = t.position;

                        ShowStick();
                    }
                }
            }
        }
        
        else if (_touchIndex < 0 || Input.GetTouch(_touchIndex).phase == TouchPhase.Ended || Input.GetTouch(_touchIndex).phase == TouchPhase.Canceled)
        {
            // The drag ends when the tracked finger's touch ends, is cancelled or is gone.
            HideStick();
        }

        if (_dragging)
        {
            DragStick();
        }
        else
        {
            // Eases the circle back to the center at _deltaDampRatio × deltaTime.
            _stickCircle.anchoredPosition = Vector2.Lerp(_stickCircle.anchoredPosition, Vector3.zero, Time.deltaTime * _deltaDampRatio);
        }
    }

    void ShowStick()
    {
        _dragging = true;

        if (_placeJoystickOnTouch) 
        {
            // The root jumps to the touch point only when _placeJoystickOnTouch is set; otherwise
            // the stick stays where it was placed.
            _stickRoot.position = _pressedPos;
        }
    }

    public void SetDelta(Vector2 d) 
    {
        _lastDelta = d;
    }

    void HideStick()
    {
        _dragging = false;
        _stickCircle.anchoredPosition = Vector3.zero;
        _lastDelta = Vector2.zero;
    }

    int TouchIndexOf(int fingerId)
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            if (Input.GetTouch(i).fingerId == fingerId) return i;
        }
        return -1;
    }

    void DragStick()
    {
        if (_touchIndex < Input.touchCount)
        {
            Vector2 pos = Input.GetTouch(_touchIndex).position;
            // The circle is first moved to the touch and then its offset is clamped; with radius
            // 100, a touch 150 to the right gives an offset of (100, 0).
            _stickCircle.position = pos;
            _stickCircle.anchoredPosition = Vector2.ClampMagnitude(_stickCircle.anchoredPosition, _joystickRadius);
        }
        
        // Dividing by the radius keeps delta's length at 1 or less, so the example above gives (1,
        // 0); if the touch index is out of range, the last clamped position is used.
        _lastDelta = _stickCircle.anchoredPosition / _joystickRadius;
    }
}
