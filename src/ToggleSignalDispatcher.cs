/*
 * Turns a boolean write into a signal dispatch: true fires signalOnTrue, false fires
 * signalOnFalse, and an empty name for that side sends nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;

namespace Game
{
	public class ToggleSignalDispatcher : MonoBehaviour
	{
		[SerializeField] private string signalOnTrue;
		[SerializeField] private string signalOnFalse;

		public bool ToggleValue
		{
			set
			{
				if(value)
				{
					if(!string.IsNullOrEmpty(signalOnTrue))
					{
						GameSignals.GetSignal(signalOnTrue).Dispatch();
					}
				}
				else if(!string.IsNullOrEmpty(signalOnFalse))
				{
					GameSignals.GetSignal(signalOnFalse).Dispatch();
				}
			}
		}
	}
}
