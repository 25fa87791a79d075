/*
 * Holds a serialized item prefab reference for a student panel display.
 */
using UnityEngine;

namespace Game
{
	class StudentPanelClassDisplay : MonoBehaviour
	{
		[SerializeField]
		private GameObject itemPrefab;


	}
}
