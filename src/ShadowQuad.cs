/*
 * Builds the attached tile quad's mesh on Awake: height is the configured height, and width is
 * height times aspectRatio, about 3.56 at the defaults.
 */
using UnityEngine;

namespace Game
{
    public class ShadowQuad : MonoBehaviour
    {
        [SerializeField]
        private TileQuad tileQuad;

        [SerializeField]
        private float aspectRatio = 1.7786459f;

        [SerializeField]
        private float height = 2.0f;

        private void Awake()
        {
            Assertion.AssertNotNull(tileQuad);
            tileQuad.CreateMesh(height * aspectRatio, height);
        }
    }
}
