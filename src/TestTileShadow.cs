/*
 * Each frame, sets the shadow material's _Offset to the direction of the pointer's world position,
 * scaled by radius.
 */
using UnityEngine;
using Common;

namespace Game {
	public class TestTileShadow : MonoBehaviour {
		private static Vector4 MATERIAL_OFFSET;

		[SerializeField]
		private Material shadowMaterial;

		[SerializeField]
		private CameraPointerInput pointerInput;

		[SerializeField]
		private float radius = 1.5f;

		private void Awake() {
			Assertion.AssertNotNull(shadowMaterial);
			Assertion.AssertNotNull(pointerInput);
		}

		private void Update() {
			var pointerWorldPosition = pointerInput.PointerWorldPosition;
			// A pointer at world (3,4,0) has direction (0.6,0.8), which with radius 1.5 gives an
			// offset of (0.9,1.2). At the origin the offset is zero.
			Vector3 offset = pointerWorldPosition.normalized * radius;
			MATERIAL_OFFSET = offset;
			shadowMaterial.SetVector("_Offset", MATERIAL_OFFSET );
		}
	}
}
