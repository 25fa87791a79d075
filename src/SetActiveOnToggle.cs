/*
 * Setting Toggle to true activates every object in activateObjects, and setting it to false
 * deactivates every object in deactivateObjects. Neither branch undoes the other, so each list
 * only moves its objects one way.
 */
using UnityEngine;
using Academia;
using Common;

namespace Game
{
	public class SetActiveOnToggle : MonoBehaviour
	{
		[SerializeField] GameObject[] activateObjects;
		[SerializeField] GameObject[] deactivateObjects;

		public bool Toggle
		{
			set {
				if (value)
				{
					Activate();
				} else
				{
					Deactivate();
				}
			}
		}

		void Activate()
		{
			for (int i = 0; i < activateObjects.Length; ++i)
			{
				activateObjects[i].Activate();
			}
		}

		void Deactivate()
		{
			for (int i = 0; i < deactivateObjects.Length; ++i)
			{
				deactivateObjects[i].Deactivate();
			}
		}
	}
}
