/*
 * Turns a configured set of objects on or off whenever a named signal fires. Awake looks the
 * signal up by name and subscribes, and OnDestroy unsubscribes. Each entry sets its own object's
 * active flag, in array order, and the signal's parameters are ignored.
 */
using UnityEngine;
using Common.Signal;
using Common;

namespace Game
{

	internal class SetActiveOnSignal : MonoBehaviour
	{

		[System.Serializable]
		private class Entry
		{
			[SerializeField] private GameObject gameObject;
			[SerializeField] private bool activeFlag;

			public void Apply()
			{
				Assertion.AssertNotNull(gameObject);
				gameObject.SetActive(activeFlag);
			}
		}

		[SerializeField] private string signalToListen;
		[SerializeField] private Entry[] entries;

		private Signal signal;

		private void Awake()
		{
			Assertion.AssertNotEmpty(signalToListen);
			Assertion.Assert(entries.Length > 0);

			signal = GameSignals.GetSignal(signalToListen);
			signal.AddListener(Apply);
		}

		private void OnDestroy()
		{
			signal.RemoveListener(Apply);
		}

		private void Apply(ISignalParameters parameters)
		{
			for(int i = 0; i < entries.Length; ++i)
			{
				entries[i].Apply();
			}
		}
	}

}
