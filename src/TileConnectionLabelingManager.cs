/*
 * Keeps a region label on every tile and optionally shows it as coloured markers. When
 * deserialization finishes, it resets the FloodFiller, seeds it with tile (0,0) and starts a fill
 * with a fresh timestamp. After that, object added and removed signals refill from the tiles the
 * object covers. The FloodFiller is advanced in Update, and UpdateView is passed to it as the
 * per-tile callback. The strategy decides which tiles are dividers and reads their labels; a
 * default is created in Start if none was assigned before.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Common;
using Common.Math;
using Common.Signal;

namespace Game
{
	public sealed class TileConnectionLabelingManager : SignalHandlerAcademiaComponent
	{
		/// <summary>
		/// Every marker colour, including the blocker colour, is drawn with this alpha.
		/// </summary>
		private const float ALPHA = 0.75f;
		private const string VIEW_PREFAB_NAME = "TileConnectionView";

		[SerializeField] private PrefabManager pool;
		[SerializeField] private Color blockerColor = ColorUtils.BLACK;
		[SerializeField] private List<Color> colors = new List<Color>();
		[SerializeField] string labelingEnabledVariable = "TileConnectionLabelingEnabled";
		[SerializeField] string viewEnabledVariable = "TileConnectionViewEnabled";
		[SerializeField] string processCountPerFrameVariable = "TileConnectionLabelingProcessCount";

		private IdGenerator timestampGenerator = new IdGenerator(1);
		private TileGrid grid;
		/// <summary>
		/// Maps a tile position to its marker view. Views are created on first use by ResolveView.
		/// </summary>
		private IntVec2Dictionary<TileConnectionView> viewMap = new IntVec2Dictionary<TileConnectionView>();
		private BoolGameVariable labelingEnabled;
		private BoolGameVariable viewEnabled;
		private IntGameVariable processCountPerFrame;
		private KeyCode toggleViewKeyCode = KeyCode.F;
		private bool showView = true;
		private TileEnclosureRecognizer enclosureRecognizer;
		private FloodFiller floodFiller;
		private ITileLabelingStrategy strategy;
		/// <summary>
		/// Object signals are ignored until this is set, because the initial fill will label the
		/// whole state anyway.
		/// </summary>
		private bool initialFloodFillDone = false;

		protected override void Awake()
		{
			base.Awake();
			labelingEnabled = new BoolGameVariable(labelingEnabledVariable);
			if (!labelingEnabled.Value)
			{
				// When labeling is disabled, the component removes its own GameObject before any
				// listener is added. Start, Update and the signal handlers then never run.
				DestroyImmediate(gameObject);
				return;
			}
			viewEnabled = new BoolGameVariable(viewEnabledVariable);
			if (viewEnabled.Value)
			{
				// The prefab pool is required only when markers will be shown.
				Assertion.AssertNotNull(pool);
			}
			processCountPerFrame = new IntGameVariable(processCountPerFrameVariable);

			AddSignalListener(GameSignals.DESERIALIZATION_DONE, DoInitialFloodFill);
			AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
			AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
		}

		/// <summary>
		/// The recognizer and the filler keep the strategy instance passed here. CheckForFlooding,
		/// FloodThroughNeighbors and UpdateView read the field instead, so Strategy should be set
		/// before Start.
		/// </summary>
		private void Start()
		{
			if (strategy == null)
			{
				strategy = new ConnectionLabelingStrategy();
			}
			Assertion.AssertNotNull(strategy);
			enclosureRecognizer = new TileEnclosureRecognizer(strategy);
			floodFiller = new FloodFiller(processCountPerFrame.Value, strategy, UpdateView);
		}

		private static bool HasPhysicalBlocker(Tile tile)
		{
			return tile.HasPhysicalBlocker;
		}

		private static void MarkConnectionLabel(Tile tile, int label, int timestamp)
		{
			tile.MarkConnectionLabel(label, timestamp);
		}

		private static int GetConnectionLabel(Tile tile)
		{
			return tile.ConnectionLabel;
		}

		private static int GetConnectionLabelTimestamp(Tile tile)
		{
			return tile.ConnectionLabelTimestamp;
		}

		/// <summary>
		/// The grid is looked up on first use and then cached. Reset clears any earlier fill before
		/// the single seed tile is added.
		/// </summary>
		private void DoInitialFloodFill(ISignalParameters parameters)
		{
			if (grid == null)
			{
				grid = TileUtils.ResolveTileGrid();
			}
			floodFiller.Reset();
			floodFiller.Add(grid.GetTile(0, 0));
			floodFiller.Start(timestampGenerator.Generate());
			initialFloodFillDone = true;
		}

		private void OnObjectAdded(ISignalParameters parameters)
		{
			if (!initialFloodFillDone)
			{
				return;
			}
			var objectData = parameters.GetParameter("ObjectData") as ObjectData;
			// Worker tasks and dismantle markers never trigger a refill.
			if (objectData.TileData.WorkerTask || objectData.IsDismantleMarker())
			{
				return;
			}

			// For an added object, only the neighbours are refilled, because the covered tile may
			// now be a divider. The refill happens only where an enclosure is possible.
			CheckForFlooding(objectData, true, false);
		}

		/// <summary>
		/// Walks every cell of the rotated layout. It skips cells without an occupy flag, cells the
		/// strategy does not want flooded, and cells that fall outside the grid. With
		/// checkEnclosure, the first tile that passes the enclosure test starts one fill and ends
		/// the scan. Without it, each qualifying tile starts its own fill with its own Reset and
		/// timestamp.
		/// </summary>
		private void CheckForFlooding(ObjectData objectData, bool checkEnclosure, bool includeCurrentTile)
		{
			var layout = objectData.RotatedLayout;
			IntVector2 minPos = objectData.MinPos;
			if (grid == null)
			{
				grid = TileUtils.ResolveTileGrid();
			}
			for (int x = 0; x < layout.Width; x++)
			{
				for (int y = 0; y < layout.Height; y++)
				{
					int tileFlag = layout.GetFlagValue(x, y);
					if (!TileItemLayout.ContainsOccupyItem(tileFlag))
					{
						continue;
					}
					if (!strategy.ShouldFlood(objectData, tileFlag))
					{
						continue;
					}
					var tile = grid.GetTile(minPos.x + x, minPos.y + y);
					if (tile == null)
					{
						continue;
					}
					if (checkEnclosure)
					{
						// Refills only when the tile is a divider with at least two divider
						// neighbours, since TileEnclosureRecognizer returns false otherwise.
						if (enclosureRecognizer.HasEnclosure(tile))
						{
							FloodThroughNeighbors(tile, includeCurrentTile);
							return;
						}
					}
					else
					{
						FloodThroughNeighbors(tile, includeCurrentTile);
					}
				}
			}
		}

		private static bool HasPhysicalBlocker(ObjectData objectData, int tileFlag)
		{
			return (tileFlag & TileItemLayout.PHYSICAL_BLOCKER) > 0;
		}

		/// <summary>
		/// Seeds only the four orthogonal neighbours, not the diagonals, and leaves out dividers
		/// and off-grid positions. The tile itself is added only when includeCurrentTile is set.
		/// </summary>
		private void FloodThroughNeighbors(Tile tile, bool includeCurrentTile)
		{
			var grid = tile.Grid;
			floodFiller.Reset();
			if (includeCurrentTile)
			{
				floodFiller.Add(tile);
			}
			IntVector2 pos = tile.Position;
			Tile north = grid.GetTile(pos.x, pos.y + 1);
			if (north != null && !strategy.IsDivider(north))
			{
				floodFiller.Add(north);
			}
			Tile south = grid.GetTile(pos.x, pos.y - 1);
			if (south != null && !strategy.IsDivider(south))
			{
				floodFiller.Add(south);
			}
			Tile east = grid.GetTile(pos.x + 1, pos.y);
			if (east != null && !strategy.IsDivider(east))
			{
				floodFiller.Add(east);
			}
			Tile west = grid.GetTile(pos.x - 1, pos.y);
			if (west != null && !strategy.IsDivider(west))
			{
				floodFiller.Add(west);
			}
			floodFiller.Start(timestampGenerator.Generate());
		}

		private void OnObjectRemoved(ISignalParameters parameters)
		{
			var objectData = parameters.GetParameter("ObjectData") as ObjectData;
			if (objectData.TileData.WorkerTask || objectData.IsDismantleMarker())
			{
				return;
			}

			// A removed object frees its tiles, so each qualifying tile is refilled together with
			// its neighbours, without the enclosure test.
			CheckForFlooding(objectData, false, true);
		}

		public KeyCode ToggleViewKeyCode
		{
			get
			{
				return toggleViewKeyCode;
			}
			set
			{
				toggleViewKeyCode = value;
			}
		}

		public ITileLabelingStrategy Strategy
		{
			get
			{
				return strategy;
			}
			set
			{
				strategy = value;
			}
		}

		/// <summary>
		/// True once the initial fill has run and no fill is in progress, so every tile's label
		/// is current.
		/// </summary>
		public bool LabelingDone
		{
			get
			{
				return initialFloodFillDone && floodFiller.IsDone;
			}
		}

		/// <summary>
		/// Advances any fill in progress every frame, whether or not the view is enabled.
		/// </summary>
		private void Update()
		{
			floodFiller.Update();
			if (Input.GetKeyDown(toggleViewKeyCode))
			{
				if (!viewEnabled.Value)
				{
					return;
				}
				showView = !showView;
				// Sets the active state of every view created so far to the new showView value.
				viewMap.TraverseItems(view =>
				{
					view.gameObject.SetActive(showView);
				});
			}
		}

		/// <summary>
		/// Dividers are drawn in blockerColor with ALPHA applied. Other tiles get the colour for
		/// their label, and the label number is shown in both cases.
		/// </summary>
		private void UpdateView(Tile tile)
		{
			if (!viewEnabled.Value)
			{
				return;
			}
			var view = ResolveView(tile);
			int label = strategy.GetLabel(tile);
			if (strategy.IsDivider(tile))
			{
				var labelMarkerColor = blockerColor;
				labelMarkerColor.a = ALPHA;
				view.UpdateDisplay(labelMarkerColor, label);
				return;
			}
			view.UpdateDisplay(ResolveColor(label), label);
		}

		/// <summary>
		/// Reuses the view already stored for the tile's position. Otherwise it requests a new one
		/// from the pool, places it at the cell centre with a fixed z, and stores it.
		/// </summary>
		private TileConnectionView ResolveView(Tile tile)
		{
			if (viewMap.Contains(tile.Position))
			{
				return viewMap.Get(tile.Position);
			}
			var go = pool.Request(VIEW_PREFAB_NAME);
			var pos = tile.Cell.CenterWorldPosition;
			pos.z = -9;
			go.transform.position = pos;
			var view = go.GetComponent<TileConnectionView>();
			viewMap.Add(tile.Position, view);
			return view;
		}

		/// <summary>
		/// Label n uses colors[n - 1]. A label past the end of the list gets a random colour
		/// appended at the next free index. For example, with 3 colours, label 4 appends a colour
		/// at index 3, which later calls for label 4 reuse.
		/// </summary>
		private Color ResolveColor(int label)
		{
			int index = label - 1;
			if (index < colors.Count)
			{
				var color = colors[index];
				color.a = ALPHA;
				return color;
			}
			var newColor = new Color(UnityEngine.Random.Range(0, 1f), UnityEngine.Random.Range(0, 1f), UnityEngine.Random.Range(0, 1f), ALPHA);
			colors.Add(newColor);
			return newColor;
		}
	}
}
