/*
 * Logs the hash codes of three close Vector2 values so they can be compared.
 */
using UnityEngine;

namespace Game {
	public class Vector2HashcodeTest : MonoBehaviour {
		private void Awake() {
			Debug.Log(new Vector2(0.5f,0).GetHashCode());
			Debug.Log(new Vector2(0.5f,0.5f).GetHashCode());
			Debug.Log(new Vector2(0.5f,0.5001f).GetHashCode());
		}
	}
}
