/*
 * Fires one staff character after the player confirms. Init binds the character and its fire
 * signal, and must run before Fire. Fire opens a confirmation modal whose message is formatted
 * with the character's name. Only on confirmation does ProceedFire dispatch the signal with the
 * character and then drop it, so a later Fire asserts until Init runs again.
 */
using Common;
using Common.Signal;

using UnityEngine;


namespace Game
{
	public class FireStaffHandler : AcademiaComponent
	{
		[SerializeField] private string fireSignalName;

		private GameObject characterObject;
		private Signal fireSignal;

		private void Awake()
		{
			// A name set in the inspector resolves the signal early; Init replaces both the name
			// and the signal.
			if (!string.IsNullOrEmpty(fireSignalName))
			{
				fireSignal = GameSignals.GetSignal(fireSignalName);
			}
		}

		public void Init(GameObject characterObject, string fireSignalName)
		{
			this.characterObject = characterObject;
			this.fireSignalName = fireSignalName;
			fireSignal = GameSignals.GetSignal(this.fireSignalName);
			Assertion.AssertNotNull(fireSignal);
		}

		public void Fire()
		{
			Assertion.Assert(characterObject != null);

			string title = LocalizationCenter.GetTranslation("FireStaff");
			string message = LocalizationCenter.GetTranslation("ConfirmFireStaff");
			string charName = characterObject.GetComponent<Character>().CharacterName;
			string formatted = message.FormatWith(charName);

			ConfirmationModalHandler.Open(title, formatted, ProceedFire);
		}

		private void ProceedFire()
		{
			Assertion.AssertNotNull(fireSignal);

			fireSignal.ClearParameters();
			fireSignal.AddParameter("CharacterObject", characterObject);
			fireSignal.Dispatch();
			characterObject = null;
		}
	}

}
