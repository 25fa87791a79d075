// Stands in for the engine's UI event system (UnityEngine.EventSystems): handler interfaces, event data, EventSystem.
using UnityEngine;

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        /// <summary>True while the component is enabled on an object active in the hierarchy.</summary>
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    /// <summary>Marks a component that receives UI events.</summary>
    public interface IEventSystemHandler
    {
    }

    /// <summary>Receives a click on its object.</summary>
    public interface IPointerClickHandler : IEventSystemHandler
    {
        /// <summary>Called when the pointer clicks the object.</summary>
        void OnPointerClick(PointerEventData eventData);
    }

    /// <summary>Receives the pointer entering its object.</summary>
    public interface IPointerEnterHandler : IEventSystemHandler
    {
        /// <summary>Called when the pointer enters the object or one of its children.</summary>
        void OnPointerEnter(PointerEventData eventData);
    }

    /// <summary>Receives the pointer leaving its object.</summary>
    public interface IPointerExitHandler : IEventSystemHandler
    {
        /// <summary>Called when the pointer leaves the object and its children.</summary>
        void OnPointerExit(PointerEventData eventData);
    }

    /// <summary>Receives its object becoming the selected one.</summary>
    public interface ISelectHandler : IEventSystemHandler
    {
        /// <summary>Called when the object is selected.</summary>
        void OnSelect(BaseEventData eventData);
    }

    /// <summary>Receives its object losing the selection.</summary>
    public interface IDeselectHandler : IEventSystemHandler
    {
        /// <summary>Called when the object is deselected.</summary>
        void OnDeselect(BaseEventData eventData);
    }

    /// <summary>Base of the event data.</summary>
    public abstract class AbstractEventData
    {
    }

    /// <summary>Data of a selection event.</summary>
    public class BaseEventData : AbstractEventData
    {
        /// <summary>Creates the data for an event of the given event system.</summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    /// <summary>Data of a pointer event.</summary>
    public class PointerEventData : BaseEventData
    {
        /// <summary>Creates the data for an event of the given event system.</summary>
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    /// <summary>The scene's event system; the start moves its pointer through EngineStandIn.</summary>
    public class EventSystem : UIBehaviour
    {
        /// <summary>True while the pointer is over an active UI object.</summary>
        public bool IsPointerOverGameObject()
        {
            GameObject over = EngineStandIn.PointerOverObject;
            return over != null && over.activeInHierarchy;
        }
    }
}
