/*
 * Sets a UI toggle to a fixed isOn value each time a named game signal fires, but only while the
 * toggle is active in the hierarchy and interactable. The listener is attached in Awake for a
 * preconfigured name and removed in OnDestroy. SetSignal moves it by detaching from the old signal
 * before subscribing to the new, non-empty one.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using Common.Signal;

namespace Game
{
	public class SetToggleOnSignal : MonoBehaviour
	{
		[SerializeField] private Toggle toggle = null;
		[SerializeField] private string signalToListen;
		[SerializeField] private bool isOn = true;

		private void Awake()
		{
			Assertion.AssertNotNull(toggle);
			if(!string.IsNullOrEmpty(signalToListen))
			{
				GameSignals.GetSignal(signalToListen).AddListener(SetToggle);
			}
		}

		private void OnDestroy()
		{
			if(!string.IsNullOrEmpty(signalToListen))
			{
				GameSignals.GetSignal(signalToListen).RemoveListener(SetToggle);
			}
		}

		public void SetSignal(string signalName)
		{
			if(!string.IsNullOrEmpty(signalToListen))
			{
				GameSignals.GetSignal(signalToListen).RemoveListener(SetToggle);
			}
			signalToListen = signalName;
			Assertion.AssertNotEmpty(signalToListen);
			GameSignals.GetSignal(signalToListen).AddListener(SetToggle);
		}

		private void SetToggle(ISignalParameters parameters)
		{
			if(toggle.gameObject.activeInHierarchy && toggle.IsInteractable())
			{
				toggle.isOn = isOn;
			}
		}
	}
}
