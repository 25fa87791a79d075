/*
 * Polls each frame until Steam is initialized, logs the player's Steam persona name once, and then
 * disables itself on the next frame.
 */
using UnityEngine;

namespace Game
{

	public class SteamTest : MonoBehaviour
	{
		private bool finished;

		private void Update()
		{
			if(finished)
			{
				enabled = false;
				return;
			}

			if(SteamManager.Initialized)
			{
				string name = Steamworks.SteamFriends.GetPersonaName();
				Debug.Log("Steam name: " + name);
				finished = true;
			}
		}
	}

}
