/*
 * Dispatches each signal named in signalsOnTrue or signalsOnFalse, in array order, whenever
 * ToggleValue is set.
 */
using UnityEngine;
using Academia;

namespace Game
{
	public class MultipleToggleSignalDispatcher : MonoBehaviour
	{
		[SerializeField] string[] signalsOnTrue;
		[SerializeField] string[] signalsOnFalse;

		public bool ToggleValue {
			set {
				if (value)
				{
					Dispatch(signalsOnTrue);
				} else {
					Dispatch(signalsOnFalse);
				}
			}
		}

		void Dispatch(string[] signals)
		{
			// An empty array dispatches nothing.
			for (int s = 0; s < signals.Length; ++s)
			{
				GameSignals.GetSignal(signals[s]).Dispatch();
			}
		}
	}
}
