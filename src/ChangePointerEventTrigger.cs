/*
 * Switches the pointer look by dispatching CHANGE_POINTER with an ID. The ID is the configured
 * pointerId when the pointer enters or the element is selected, and "Normal" when the pointer
 * leaves or the element is deselected.
 */
using Common.Signal;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    internal class ChangePointerEventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		[SerializeField]
		private string pointerId = "Interactable";

		private void Awake()
		{
			// The configured ID must not be empty, since it is sent as the pointer ID on enter and
			// select.
			Assertion.AssertNotEmpty(this.pointerId);
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			this.DispatchSignal(this.pointerId);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			this.DispatchSignal("Normal");
		}

		public void OnSelect(BaseEventData eventData)
		{
			this.DispatchSignal(this.pointerId);
		}

		public void OnDeselect(BaseEventData eventData)
		{
			this.DispatchSignal("Normal");
		}

		private void DispatchSignal(string id)
		{
			// The signal object is shared, so old parameters are cleared before the ID is added.
			Signal signal = GameSignals.CHANGE_POINTER;
			signal.ClearParameters();
			signal.AddParameter("ID", id);
			signal.Dispatch();
		}
	}
}
