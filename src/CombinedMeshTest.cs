/*
 * Builds two quads at startup, registers both with one combined mesh and builds it, then lets the
 * up and down arrow keys swap the smaller quad's UVs inside the combined mesh. Start calls Combine
 * before any Update runs, so halfHandle is already set when a key is pressed.
 */
using Common;

using UnityEngine;

namespace Game {
  public class CombinedMeshTest : MonoBehaviour {
    [SerializeField] private CombinedMesh combinedMesh;
    [SerializeField] private TileQuad oneQuad;
    [SerializeField] private TileQuad halfQuad;
    [SerializeField] Vector2[] bodyUvs;
    [SerializeField] Vector2[] face1Uvs;
    [SerializeField] Vector2[] face2Uvs;
    [SerializeField] Vector2[] hairUvs;

    private MeshPartHandle oneHandle;
    private MeshPartHandle halfHandle;

    private void Awake() {
      Assertion.AssertNotNull(combinedMesh);
      Assertion.AssertNotNull(oneQuad);
      Assertion.AssertNotNull(halfQuad);
    }

    private void Start() {
      Combine();
    }

    public void Combine() {
      oneQuad.CreateMesh(1, 1);
      oneQuad.SetUvs(bodyUvs);

      halfQuad.CreateMesh(0.5f, 0.5f);
      halfQuad.SetUvs(face1Uvs);
      halfQuad.SetUvs2(hairUvs);

      // Each handle marks that quad's part of the combined mesh. Update only uses halfHandle, to
      // rewrite UVs after Build.
      oneHandle = combinedMesh.Add(oneQuad.transform, oneQuad.Mesh);
      halfHandle = combinedMesh.Add(halfQuad.transform, halfQuad.Mesh);

      combinedMesh.Build();
      Debug.Log("Combined");
    }

    private void Update() {
      if (Input.GetKeyDown(KeyCode.UpArrow)) {
        combinedMesh.SetUvs(halfHandle, face2Uvs);
        Debug.Log("Up");
      }
      if (Input.GetKeyDown(KeyCode.DownArrow)) {
        combinedMesh.SetUvs(halfHandle, face1Uvs);
        Debug.Log("Down");
      }
    }

  }
}
