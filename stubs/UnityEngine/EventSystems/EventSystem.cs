// Stand-in for UnityEngine.EventSystems: the EventSystem (current, IsPointerOverGameObject), the event
// data and the pointer handler interfaces the scripts implement. There is no input module here: the
// host delivers pointer presses through PointerInput, which also says what the pointer is over.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> s_systems = new List<EventSystem>();

        /// <summary>The first enabled EventSystem of the scene, as in Unity.</summary>
        public static EventSystem current
        {
            get
            {
                s_systems.RemoveAll(s => !s);
                return s_systems.Count > 0 ? s_systems[0] : null;
            }
            set
            {
                s_systems.Remove(value);
                if (value) s_systems.Insert(0, value);
            }
        }

        void OnEnable() { if (!s_systems.Contains(this)) s_systems.Add(this); }
        void OnDisable() { s_systems.Remove(this); }

        public bool IsPointerOverGameObject() { return PointerInput.IsOverUI(); }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}
