/*
 * UI row for one notification, taken from a pool. Init shows the text and enables the focus button
 * only when the entry has a focus resolver. Focus sends a camera focus signal with the resolved
 * position, Dismiss sends a dismiss signal carrying the entry, and Recycle returns the row to its
 * pool.
 */
using Common;
using Common.Signal;
using UnityEngine;
using UnityEngine.UI;

namespace Game{
	public class NotificationEntryDisplay : AcademiaComponent{

		[SerializeField] Text notificationText;
		[SerializeField] Button focusButton;

		NotificationEntry entry;

		/// <summary>
		/// Pool handle on the same GameObject, used by Recycle.
		/// </summary>
		SwarmItem swarm;

		public NotificationEntryDisplay(){
		}

		void Awake(){
			Assertion.AssertNotNull(notificationText);
			Assertion.AssertNotNull(focusButton);

			swarm = GetComponent<SwarmItem>();
			Assertion.AssertNotNull(swarm);
		}

		public void Init(NotificationEntry entry){
			this.entry = entry;
			notificationText.text = entry.ComposeText();
			focusButton.interactable = (this.entry.FocusResolver != null);
		}

		/// <summary>
		/// Needs a focus resolver; Init leaves the button disabled when there is none.
		/// </summary>
		public void Focus(){
			Assertion.AssertNotNull(entry.FocusResolver);
			Debug.Log("Focus: " + entry.FocusResolver.ResolveFocusPosition());

			Signal signal = GameSignals.SET_CAMERA_FOCUS;
			// Signal objects are shared, so earlier parameters are cleared before the new ones are
			// added.
			signal.ClearParameters();
			signal.AddParameter("Position", entry.FocusResolver.ResolveFocusPosition());
			signal.Dispatch();
		}

		/// <summary>
		/// NotificationManager looks up the row by this entry and recycles it.
		/// </summary>
		public void Dismiss(){
			Signal signal = GameSignals.DISMISS_NOTIFICATION;
			signal.ClearParameters();
			signal.AddParameter("NotificationEntry", entry);
			signal.Dispatch();
		}

		public void Recycle(){
			// Drops the entry so a reused row does not keep hold of it.
			entry = null;
			swarm.Recycle();
		}
	}
}
