/*
 * Dispatches the signal named in the inspector when the object is clicked. The signal is resolved
 * once in Awake. If a UI element is assigned, clicks are ignored while it is not interactable or
 * not active in the hierarchy.
 */
using Common.Signal;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
    public class DispatchSignalOnPointerClick : AcademiaComponent, IPointerClickHandler
    {
	    [SerializeField]
	    private string signalName;

	    [SerializeField]
	    private Selectable uiElement;

	    private Signal signal;

	    private void Awake()
	    {
		    Assertion.AssertNotEmpty(this.signalName);
		    this.signal = GameSignals.GetSignal(this.signalName);
	    }

	    public void OnPointerClick(PointerEventData eventData)
	    {
		    // The element is optional; with none assigned, every click dispatches the signal.
		    if (this.uiElement != null)
		    {
			    if (!this.uiElement.interactable || !this.uiElement.gameObject.activeInHierarchy)
			    {
				    return;
			    }
		    }

		    this.signal.Dispatch();
	    }
    }
}
