/*
 * Moves a sub panel to the horizontal position of whatever opened it, and turns close requests
 * into its own close signal. The parent's close signal and the close-all-panels signal both
 * dispatch the signal named by closeSignalName.
 */
using Common;
using Common.Signal;
using UnityEngine;

namespace Game
{
	public class BuildSubPanelHandler : SignalHandlerAcademiaComponent
	{
		[SerializeField]
		private string openSignalName;
		[SerializeField]
		private string closeSignalName;
		[SerializeField]
		private string parentCloseSignalName;

		private Transform selfTransform;

		protected override void Awake()
		{
			base.Awake();

			// All three signal names are set in the inspector and must be non-empty before the
			// listeners below are added.
			Assertion.AssertNotEmpty(openSignalName);
			Assertion.AssertNotEmpty(closeSignalName);
			Assertion.AssertNotEmpty(parentCloseSignalName);

			selfTransform = transform;

			AddSignalListener(GameSignals.GetSignal(openSignalName), OnOpen);
			AddSignalListener(GameSignals.GetSignal(parentCloseSignalName), Close);
			AddSignalListener(GameSignals.CLOSE_ALL_PANELS, Close);
		}

		private void OnOpen(ISignalParameters parameters)
		{
			if (parameters.HasParameter("Requestor"))
			{
				// Requestor is read as a GameObject, and only its x coordinate is used.
				GameObject requestorObj = parameters.GetParameter("Requestor") as GameObject;
				selfTransform.SetXPosition(requestorObj.transform.position.x);
			}
		}

		private void Close(ISignalParameters parameters)
		{
			GameSignals.GetSignal(closeSignalName).Dispatch();
		}
	}
}
