using Common.Signal;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Button handler that moves the world camera to the character it was given.
	/// </summary>
	public class CharacterCameraFocusSetter : MonoBehaviour
	{
		private Character character;

		public Character Character
		{
			set { character = value; }
		}

		public void Focus()
		{
			Assertion.AssertNotNull(character);
			Signal signal = GameSignals.SET_CAMERA_FOCUS;
			signal.ClearParameters();
			signal.AddParameter("Position", character.WorldPosition);
			signal.Dispatch();
		}
	}
}
