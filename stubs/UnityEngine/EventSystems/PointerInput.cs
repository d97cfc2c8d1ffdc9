// The host's pointer, in place of Unity's input module and graphic raycaster: the host names the UI
// object under its tap and this sends the pointer events as Unity's EventSystem would (down bubbles to
// the first object with a handler, up goes to the pressed object, click when released over it).
// A handler's exception is logged and the other handlers still run, as with ExecuteEvents.
using System;
using StandIn;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public static class PointerInput
    {
        /// <summary>The object the host's pointer is over (set by Down and Up; the host may set it, null when none).</summary>
        public static GameObject hovered;

        static GameObject s_pressed;
        static PointerEventData s_data;

        internal static bool IsOverUI() { return hovered != null && CanReach(hovered); }

        /// <summary>Whether a UI raycast reaches the object: active in the hierarchy, its Graphic (if any)
        /// enabled with raycastTarget, and no enabled CanvasGroup above it (its own included, up to one
        /// with ignoreParentGroups) with blocksRaycasts off. A group's interactable does not stop the
        /// raycast; it makes Selectables (a Button's onClick) ignore it.</summary>
        public static bool CanReach(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            Graphic g = go.GetComponent<Graphic>();
            if (g != null && (!g.enabled || !g.raycastTarget)) return false;
            return CanvasGroup.Allows(go.transform, false);
        }

        /// <summary>Press on go: IPointerDownHandler of the nearest object from go upward that has one
        /// (else the nearest click handler becomes the pressed object). False if go can't be reached.</summary>
        public static bool Down(GameObject go, Vector2 screenPos)
        {
            hovered = go;
            s_pressed = null;
            if (!CanReach(go)) return false;
            s_data = new PointerEventData(EventSystem.current) { position = screenPos };
            GameObject target = Handler<IPointerDownHandler>(go);
            s_pressed = target ?? Handler<IPointerClickHandler>(go);
            if (target != null) Execute<IPointerDownHandler>(target, h => h.OnPointerDown(s_data));
            return true;
        }

        /// <summary>Release over go (null: over nothing): IPointerUpHandler of the pressed object, then
        /// IPointerClickHandler (a Button's onClick) if go's click handler is that same object.</summary>
        public static void Up(GameObject go, Vector2 screenPos)
        {
            hovered = go;
            GameObject pressed = s_pressed;
            s_pressed = null;
            if (pressed == null) return;
            s_data.position = screenPos;
            Execute<IPointerUpHandler>(pressed, h => h.OnPointerUp(s_data));
            if (CanReach(go) && Handler<IPointerClickHandler>(go) == pressed)
                Execute<IPointerClickHandler>(pressed, h => h.OnPointerClick(s_data));
        }

        static bool Receives(Component c) { return !(c is Behaviour b) || b.isActiveAndEnabled; }

        static GameObject Handler<T>(GameObject go)
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
                foreach (Component c in t.GetComponents<Component>())
                    if (c is T && Receives(c)) return t.gameObject;
            return null;
        }

        static void Execute<T>(GameObject go, Action<T> call)
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                if (!(c is T) || !Receives(c)) continue;
                try { call((T)(object)c); }
                catch (Exception e) { Engine.LogException(e); }
            }
        }
    }
}
