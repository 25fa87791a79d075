/*
 * Declares a class with no members.
 */
using UnityEngine;

namespace Game {
	class TestDynamicQuadMesh {
	}
}
