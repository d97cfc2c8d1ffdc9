/*
 * Turns the first touch into at most one swipe event per drag. A drag starts when the touch
 * begins; once the finger has moved far enough from that point, the direction is classified,
 * raised through onSwipe, and the drag ends until the next touch begins. Instance finds or creates
 * a component on demand, and Awake overwrites it with the latest awakened one.
 */
using System;
using UnityEngine;

public class SwipeController : MonoBehaviour {

    public enum SwipeType {
        Top,
        Down,
        Left,
        Right
    }

    /// <summary>
    /// Compared with the squared distance, so the actual threshold is 10 pixels.
    /// </summary>
    private const float SWIPE_THERSHOLD = 100f;

    public readonly GameEvent<SwipeType> onSwipe = new GameEvent<SwipeType>();

    private static SwipeController m_instance;

    public static SwipeController Instance {
        get {
            if (m_instance == null) {
                m_instance = FindObjectOfType<SwipeController>();
                if (m_instance == null) {
                    var go = new GameObject("SwipeController");
                    m_instance = go.AddComponent<SwipeController>();
                }
            }
            return m_instance;
        }
    }


    private Vector3 m_pressedMouse;

    private bool m_dragging;

    private void Awake() {
        m_instance = this;
    }

    private void Update()
    {
        if (Input.touchCount > 0)
        {
            var touch = Input.GetTouch(0);

            if (touch.phase == TouchPhase.Began) // let drag
            {
                m_dragging = true;
                m_pressedMouse = touch.position;
            }

            if (m_dragging)
            {
                if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    var delta = touch.position - (Vector2)m_pressedMouse;
                    // 0.8 is the cosine of about 36.9°, so only drags within that angle of an axis
                    // count. A 45° diagonal scores about 0.707 on every axis, raises nothing, and
                    // still ends the drag. Screen y grows upward, so Vector3.down matches a finger
                    // moving down.
                    var minCosA = .8f;

                    if (delta.sqrMagnitude > SWIPE_THERSHOLD)
                    {
                        delta.Normalize();

                        if (Vector3.Dot(Vector3.down, delta) > minCosA)
                            onSwipe.RaiseEvent(SwipeType.Down);
                        else if (Vector3.Dot(Vector3.up, delta) > minCosA)
                            onSwipe.RaiseEvent(SwipeType.Top);
                        else if (Vector3.Dot(Vector3.left, delta) > minCosA)
                            onSwipe.RaiseEvent(SwipeType.Left);
                        else if (Vector3.Dot(Vector3.right, delta) > minCosA)
                            onSwipe.RaiseEvent(SwipeType.Right);

                        m_dragging = false;
                    }
                }
            }

        }
        else
        {
            m_dragging = false;
        }
        
    }
}
