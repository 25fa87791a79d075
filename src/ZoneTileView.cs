/*
 * Pooled view that draws a colored quad over one tile. The quad mesh is created on the first Init
 * from the tile cell's world size and kept across recycles, so later uses keep that first size.
 */
using Common;
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(SwarmItem))]
    class ZoneTileView : AcademiaComponent
    {

        [SerializeField]
        TileQuad quad;

        Tile tile;
        SwarmItem swarm;

        public ZoneTileView()
        {
            
        }

        void Awake()
        {
            Assertion.AssertNotNull(quad);
            swarm = GetComponent<SwarmItem>();
        }

        public void Init(Tile tile, Color color)
        {
            this.tile = tile;
            if(quad.Mesh == null)
            {
                quad.CreateMesh(this.tile.Cell.WorldWidth, this.tile.Cell.WorldHeight);
            }
            Color = color;
        }

        public Color Color
        {
            get { return quad.Color; }
            set { quad.Color = value; }
        }

        public float Alpha
        {
            set
            {
                // Only the alpha changes; for example, 0.5 on opaque red gives red at half
                // transparency.
                Color color = quad.Color;
                color.a = value;
                quad.Color = color;
            }
        }

        public Tile Tile
        {
            get { return tile; }
        }

        public void Recycle()
        {
            swarm.Recycle();
        }

        public Mesh QuadMesh
        {
            get
            {
                // Init must have run at least once so that the mesh exists.
                Assertion.AssertNotNull(quad.Mesh);
                return quad.Mesh;
            }
        }

    }
}
