/*
 * A MonoBehaviour that declares no fields or methods of its own.
 */
using UnityEngine;

namespace Game {
	public class PlanetTest : MonoBehaviour {
  }
}
