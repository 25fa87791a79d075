/*
 * Closes the game-over screen and opens the title screen by handing that step, as a callback, to
 * whatever handles the scene-transition request.
 */
using UnityEngine;
using Common;
using Common.Signal;
using UniRx;
using System;

namespace Game
{
	public class GameOverHandler : AcademiaComponent
	{
		public void OpenMainMenu()
		{
			Signal rollScreen = GameSignals.REQUEST_SCENE_TRANSITION;

			// The signal is a shared instance reused across dispatches, so parameters left from
			// earlier dispatches are cleared first.
			rollScreen.ClearParameters();
			rollScreen.AddParameter("TransitionAction", new Action (TransitionAction));
			rollScreen.Dispatch();
		}

		void TransitionAction ()
		{
			GameSignals.CLOSE_GAME_OVER_SCREEN.Dispatch();
			GameSignals.OPEN_TITLE_SCREEN.Dispatch();
		}
	}
}
