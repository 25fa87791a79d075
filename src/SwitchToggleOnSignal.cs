/*
 * Flips a UI toggle each time a named game signal fires, but only while the toggle is active in
 * the hierarchy and interactable. The listener is attached in Awake when a name is configured and
 * removed in OnDestroy. SetSignal detaches from any previous signal before subscribing to the new,
 * non-empty one.
 */
using UnityEngine;
using UnityEngine.UI;
using Common;
using Common.Signal;

namespace Game
{
	public class SwitchToggleOnSignal : MonoBehaviour
	{
		[SerializeField] private Toggle toggle = null;
		[SerializeField] private string signalToListen;

		private void Awake()
		{
			Assertion.AssertNotNull(toggle);
			if(!string.IsNullOrEmpty(signalToListen))
			{
				GameSignals.GetSignal(signalToListen).AddListener(SwitchToggle);
			}
		}

		private void OnDestroy()
		{
			if(!string.IsNullOrEmpty(signalToListen))
			{
				GameSignals.GetSignal(signalToListen).RemoveListener(SwitchToggle);
			}
		}

		public void SetSignal(string signalName)
		{
			if(!string.IsNullOrEmpty(signalToListen))
			{
				GameSignals.GetSignal(signalToListen).RemoveListener(SwitchToggle);
			}
			signalToListen = signalName;
			Assertion.AssertNotEmpty(signalToListen);
			GameSignals.GetSignal(signalToListen).AddListener(SwitchToggle);
		}

		private void SwitchToggle(ISignalParameters parameters)
		{
			if(toggle.gameObject.activeInHierarchy && toggle.IsInteractable())
			{
				toggle.isOn = !toggle.isOn;
			}
		}
	}
}
