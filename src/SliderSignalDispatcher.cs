/*
 * Each write to Value clears the named signal's parameters, adds the float under "Value" and
 * dispatches the signal. The signal itself is looked up once in Awake, and the name must not be
 * empty.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using Common.Signal;

namespace Game
{
	internal class SliderSignalDispatcher : MonoBehaviour
	{
		[SerializeField] private string signalName = null;

		private Signal signal = null;

		private void Awake()
		{
			Assertion.AssertNotEmpty(signalName);
			signal = GameSignals.GetSignal(signalName);
		}

		public float Value
		{
			set
			{
				signal.ClearParameters();
				signal.AddParameter("Value", value);
				signal.Dispatch();
			}
		}
	}
}
