/*
 * Builds the ground as one pooled quad per terrain grid cell, choosing grass or dirt tiles from a
 * 4x4 texture atlas by Perlin noise over a random seed. GENERATE_NEW_GROUND picks a new seed and
 * rebuilds with vegetation. Deserialize restores the saved seed and rebuilds without vegetation.
 * GenerateGrid resolves the TerrainGridSystem once, recycles all previous tiles, then creates
 * every cell in turn.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Academia;
using Common;
using Common.Math;
using Common.Signal;
using Common.Utils;
using Common.Query;
using Common.Xml;
using TGS;

namespace Game
{
	class GridMeshHandler : SignalHandlerAcademiaComponent
	{
		[SerializeField] string sortingLayerName = "Ground";
		[SerializeField] PrefabManager pool;
		[SerializeField] TreesGenerator propsGenerator;
		[SerializeField] float multiplier = 0.75f;
		[SerializeField, Range(0,0.4f)] float depthPadding = 0.2f;

		/// <summary>
		/// Shared by all instances, this maps an atlas tile id to its four corner UVs and is filled
		/// by PrepareUvMaps.
		/// </summary>
		static Dictionary<int,Vector2[]> UV_MAP = new Dictionary<int, Vector2[]>();
		/// <summary>
		/// Atlas ids for dirt and grass; each cell picks one id at random from its set.
		/// </summary>
		static int[] DIRT = { 12, 13, 14, 15 };
		static int[] GRASS = { 8, 9, 10, 11 };

		[SerializeField] Material testMaterial;
		[SerializeField] bool debugShadows;

		/// <summary>
		/// Holds the tiles of the current build, which are recycled and cleared before every
		/// rebuild.
		/// </summary>
		SimpleList<SwarmItem> groundObjects = new SimpleList<SwarmItem>(13500);
		float seed;
		const float MIN_SEED = 0.1f;
		const float MAX_SEED = 0.2f;

		InstanceWriter gridMeshWriter = new InstanceWriter(typeof(GridMeshHandler));
		InstanceLoader gridMeshLoader = new InstanceLoader(typeof(GridMeshHandler));



		protected override void Awake()
		{
			base.Awake();
			Assertion.AssertNotNull(pool);
			Assertion.AssertNotNull(propsGenerator);
			AddSignalListener(GameSignals.GENERATE_NEW_GROUND, GenerateNewGround);
		}

		static void PrepareUvMaps()
		{
			UV_MAP.Clear();
			float unit = 0.25f;

			for (int row = 0; row < 4; row++)
			{
				for (int column = 0; column < 4; column++)
				{
					// Ids step by column. Row 1, column 2 gives id 9, spanning UV (0.25,0.5) to
					// (0.5,0.75), so grass ids 8-11 share one atlas band and dirt ids 12-15 share
					// the band above it.
					int mapId = column * 4 + row;
					Vector2 min = new Vector2(row * unit, column * unit);
					Vector2 max = new Vector2((row + 1) * unit, (column + 1) * unit);

					Vector2[] mapData = new Vector2[4]; 
					mapData[0] = min;
					mapData[1] = new Vector2(max.x, min.y);
					mapData[2] = new Vector2(min.x, max.y);
					mapData[3] = max;
					UV_MAP[mapId] = mapData;
				}
			}
		}

		void GenerateNewGround(ISignalParameters parameters)
		{
			RegenerateSeed();
			GenerateGrid(true);
		}

		void RegenerateSeed()
		{
			seed = Random.Range(MIN_SEED, MAX_SEED);
		}

		[Persist]
		public float Seed 
		{
			get {return seed;}
			set {seed = value;}
		}

		/// <summary>
		/// Every cell is sized like cell 0, so gridSystem must be resolved and hold at least one
		/// cell first.
		/// </summary>
		float CellWidth {get{ return gridSystem.cells[0].WorldWidth;
			}}

		float CellHeight {get{ return gridSystem.cells[0].WorldHeight;
			}}

		void CreateCell(int column, int row, bool generateVegetation)
		{
			GameObject terrainGeo = pool.Request("GroundTileQuad");
			terrainGeo.SetActive(true);
			TileQuad tile = terrainGeo.GetComponent<TileQuad>();
			tile.CreateMesh(CellWidth, CellHeight);
			
			// The seed sets the noise frequency: with seed 0.15, cell (10,20) samples the noise at
			// (1.5,3.0). Noise up to PERLIN_MIDDLE gives grass, and anything above it gives dirt.
			float perlin = Mathf.PerlinNoise(seed * column,seed * row);
			if (perlin <= PERLIN_MIDDLE)
			{
				tile.SetUvs(UV_MAP[GRASS[Random.Range(0, GRASS.Length)] ] );
			} else {
				tile.SetUvs(UV_MAP[DIRT[Random.Range(0, DIRT.Length)] ] );
			}

			tile.SetSortingLayer(sortingLayerName);

			string textureName = "Floor";
			Texture2D texture = StreamingTexturePool.RequestTexture(textureName);
			Material material = MaterialPool.RequestMaterial(texture, "RequestMaterial");

			if (debugShadows) {
				// The debug path swaps in testMaterial and skips the alpha tint.
				material = testMaterial;
				material.mainTexture = texture;
				tile.SetMaterial(material);
			} else {
				tile.SetMaterial(material);
				// Alpha is the noise value plus depthPadding, so noise 0.4 with padding 0.2 gives
				// 0.6.
				tile.SetColor(new Color(1,1,1,perlin + depthPadding));
			}
			 
			// Centers the grid on its origin before scaling by multiplier. With grid scale 10 and
			// cell width 1, column 0 gives (0 - 5 + 0.5) * 0.75 = -3.375.
			float x = column * CellWidth - gridSystem.transform.localScale.x / 2f + CellWidth / 2f;
			float y = row * CellHeight - gridSystem.transform.localScale.y / 2f + CellHeight / 2f;
			terrainGeo.transform.position = new Vector3(x* multiplier,y* multiplier,1);
			terrainGeo.transform.SetParent(transform);

			SwarmItem item = terrainGeo.GetComponent<SwarmItem>();
			Assertion.AssertNotNull(item);
			groundObjects.Add(item);

			// Only cells whose noise is below BushModifier try to place vegetation, one frame
			// later.
			if (generateVegetation && perlin < propsGenerator.BushModifier) {
				StartCoroutine(CreateProp(perlin,new IntVector2(column,row)) );
			}
		}

		const string FLOOR_DIRT = "FloorDirt";
		const int FLOOR_DIRT_COUNT = 4;
		const float PERLIN_MIDDLE = 0.55f;

		IEnumerator CreateProp(float perlin, IntVector2 minPos)
		{
			yield return null;
			propsGenerator.Generate(perlin, minPos);
		}

		TerrainGridSystem gridSystem;

		void GenerateGrid(bool generateVegetation)
		{
			// as much as possible, should avoid the query system
			if (gridSystem == null)
			gridSystem = QuerySystem.Query<TerrainGridSystem>("GetTerrainGridSystem");

			// Builds the shared atlas only when it lacks its 16 entries.
			if (UV_MAP.Count != 16) PrepareUvMaps();

			for (int s = 0; s < groundObjects.Count; ++s)
			{	
				groundObjects[s].Recycle();
			}
			groundObjects.Clear();

			for(int c = 0; c < gridSystem.columnCount; c++)
			{
				for (int r = 0; r < gridSystem.rowCount; r++) {
					CreateCell(c, r, generateVegetation);
				}
			}
		}

		public override void Serialize (XmlWriter writer)
		{
			gridMeshWriter.WriteProperties(writer, this);
		}

		public override void Deserialize (SimpleXmlNode node)
		{
			gridMeshLoader.Load(node, this);
			// A zero seed skips the rebuild, and a loaded grid never regenerates vegetation.
			if (!Seed.IsZero()) GenerateGrid(false);
		}
	}
}
