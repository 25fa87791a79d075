/*
 * A pooled shadow for a single tile. Awake fetches the required SwarmItem, Init builds the mesh at
 * the tile size and places the shadow, and Recycle returns it through the SwarmItem.
 */
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(SwarmItem))]
    public class StructureShadow : AcademiaComponent
    {
        [SerializeField]
        private TileShadowMesh mesh;

        private SwarmItem swarm;

        private void Awake()
        {
            Assertion.AssertNotNull(mesh);
            swarm = GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarm);
        }

        public void Init(Vector3 position, float tileWidth, float tileHeight)
        {
            // The mesh is built only on the first Init; a reused shadow keeps the size it was
            // first given.
            if(mesh.Mesh == null)
            {
                mesh.CreateMesh(tileWidth, tileHeight);
            }

            this.transform.position = position;
        }

        public void Recycle()
        {
            swarm.Recycle();
        }
    }
}
