/*
 * On Awake, hands every listed mesh and its transform to a combined mesh and deactivates each
 * source object. It then builds the combined result once.
 */
using Common;

using UnityEngine;

namespace Game {
	public class ShadowTestMeshCombiner : MonoBehaviour {

    [SerializeField] private CombinedMesh combinedMesh;
    [SerializeField] private MeshFilter[] meshes;

    void Awake () {
      Assertion.AssertNotNull(combinedMesh);

      for (int i=0; i < meshes.Length; i++) {
        combinedMesh.Add(meshes[i].transform, meshes[i].mesh);
        meshes[i].gameObject.Deactivate();
      }

			combinedMesh.Build();
		}
	}
}
