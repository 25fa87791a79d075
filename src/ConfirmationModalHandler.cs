/*
 * Shows a confirmation dialog driven by signals. The static Open packs a callback and header and
 * body text into the open-modal signal. OnOpen on the listening instance stores the callback and
 * fills the two labels, and Confirm closes the modal and then runs the stored callback.
 */
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class ConfirmationModalHandler : SignalHandlerAcademiaComponent
	{
		[SerializeField] private Text header;
		[SerializeField] private Text body;
		
		System.Action actionOnConfirm;
      
      
		protected override void Awake()
		{
			base.Awake();
			
			AddSignalListener(GameSignals.OPEN_CONFIRMATION_MODAL, OnOpen);
		}
      
      
		private void OnOpen(ISignalParameters parameters)
		{
			// The callback must be stored before Confirm can run; a missing "Action" parameter, or
			// one of another type, yields null and fails this assertion.
			actionOnConfirm = parameters.GetParameter("Action") as System.Action;
			Assertion.AssertNotNull(actionOnConfirm);

			header.text = parameters.GetParameter("HeaderText") as string;
			body.text = parameters.GetParameter("BodyText") as string;
		}
      
      
		public void Confirm()
		{
			// The modal is closed before the stored action runs.
			GameSignals.CLOSE_CONFIRMATION_MODAL.Dispatch();
			actionOnConfirm();
		}
      
      
		public static void Open(string header, string body, System.Action actionOnConfirm)
		{
			Signal signal = GameSignals.OPEN_CONFIRMATION_MODAL;
			// The signal object is shared, so parameters left from an earlier dispatch are cleared
			// before adding the three keys that OnOpen reads.
			signal.ClearParameters();
			signal.AddParameter("Action", actionOnConfirm);
			signal.AddParameter("HeaderText", header);
			signal.AddParameter("BodyText", body);
         
			signal.Dispatch();
		}
	}
}
