/*
 * Forwards a pointer press on this UI object to the onPointerDown UnityEvent assigned in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Raycaster : MonoBehaviour, IPointerDownHandler {

    public UnityEvent onPointerDown;
    
    public void OnPointerDown(PointerEventData eventData)
    {
        onPointerDown.Invoke();
    }
}
