/*
 * Connects the TileGrid to the signal and query systems. Awake registers two path signals with
 * signalIntegrity, and each handler unpacks named parameters and calls grid.ResolvePath, which
 * fills the caller's path object. Awake also registers five query resolvers that forward to the
 * grid, and OnDestroy removes them again by the same names. GetRandomUnblockedTile returns a
 * random tile that has no physical blocker.
 */
using System;
using UnityEngine;
using Common;
using Common.Query;
using Common.Signal;
using TGS;
using JalnoRix.AStar;
using Common.Math;

namespace Game
{
	internal class TileGridHandler : AcademiaComponent
	{
		[SerializeField] private SignalIntegrityHandler signalIntegrity;
		[SerializeField] private TileGrid grid;

		private void Awake()
		{
			Assertion.AssertNotNull(signalIntegrity);
			Assertion.AssertNotNull(grid);
			signalIntegrity.Add(GameSignals.RESOLVE_PATH, ResolvePath);
			signalIntegrity.Add(GameSignals.RESOLVE_PATH_WITH_GOAL_IDENTIFIER, ResolvePathWithGoalIdentifier);

			// Each resolver name registered here has a matching RemoveResolver call in OnDestroy,
			// so any rename must change both.
			QuerySystem.RegisterResolver("GetTileAtCell", (IQueryRequest request) =>
			{
				Cell cell = request.GetParameter("Cell") as Cell;
				return grid.ResolveTile(cell);
			});
			QuerySystem.RegisterResolver("GetTileAtWorld", (IQueryRequest request) =>
			{
				// This is an unboxing cast, so the Position parameter must be a boxed Vector3.
				Vector3 position = (Vector3)request.GetParameter("Position");
				return grid.ResolveTileAtWorld(position);
			});
			QuerySystem.RegisterResolver("GetTileAtCoordinates", (IQueryRequest request) =>
			{
				// These are unboxing casts, so X and Y must be boxed ints.
				int x = (int)request.GetParameter("X");
				int y = (int)request.GetParameter("Y");
				return grid.GetTile(x, y);
			});
			QuerySystem.RegisterResolver("GetTileGrid", (IQueryRequest request) =>
			{
				return grid;
			});
			QuerySystem.RegisterResolver("GetRandomUnblockedTile", (IQueryRequest request) =>
			{
				return GetRandomUnblockedTile();
			});
		}

		private void OnDestroy()
		{
			QuerySystem.RemoveResolver("GetTileAtCell");
			QuerySystem.RemoveResolver("GetTileAtWorld");
			QuerySystem.RemoveResolver("GetTileAtCoordinates");
			QuerySystem.RemoveResolver("GetTileGrid");
			QuerySystem.RemoveResolver("GetRandomUnblockedTile");
		}

		private void PrepareView(TileItem tileItem)
		{
			Assertion.AssertNotEmpty(tileItem.Data.ViewPrefabName);
			IQueryRequest request = QuerySystem.Start("RequestTileObject");
			request.AddParameter("Name", tileItem.Data.ViewPrefabName);
			GameObject go = QuerySystem.Complete<GameObject>(request);
			go.name = string.Format("{0}({1}, {2})", tileItem.Data.Id, tileItem.Position.x, tileItem.Position.y);
			TileItemView tileItemView = go.GetComponent<TileItemView>();
			Assertion.AssertNotNull(tileItemView);
			tileItemView.Init(tileItem, tileItem.Layer);
			tileItem.View = tileItemView;
		}

		private void ResolvePath(ISignalParameters parameters)
		{
			var path = parameters.GetParameter("Path") as AStarPath<Tile>;
			var start = parameters.GetParameter("Start") as Tile;
			var destination = parameters.GetParameter("Destination") as Tile;
			Reachability<Tile> reachability = null;
			// When no Reachability parameter is given, null is passed on to the grid.
			if (parameters.HasParameter("Reachability"))
			{
				reachability = parameters.GetParameter("Reachability") as Reachability<Tile>;
			}
			// Leaves checkConnectionLabel at its default of true.
			grid.ResolvePath(path, start, destination, reachability);
		}

		private void ResolvePathWithGoalIdentifier(ISignalParameters parameters)
		{
			var path = parameters.GetParameter("Path") as AStarPath<Tile>;
			var start = parameters.GetParameter("Start") as Tile;
			var goalIdentifier = parameters.GetParameter("GoalIdentifier") as GoalIdentifier<Tile>;
			Reachability<Tile> reachability = null;
			if (parameters.HasParameter("Reachability"))
			{
				reachability = parameters.GetParameter("Reachability") as Reachability<Tile>;
			}
			grid.ResolvePath(path, start, goalIdentifier, reachability);
		}

		/// <summary>
		/// Picks a random column and row, using Random.Range's exclusive upper bound so the result
		/// is always a valid index. It keeps drawing until the tile has no physical blocker.
		/// </summary>
		private Tile GetRandomUnblockedTile()
		{
			Tile tile = null;

			do
			{
				int col = UnityEngine.Random.Range(0, grid.ColumnCount);
				int row = UnityEngine.Random.Range(0, grid.RowCount);

				tile = grid.GetTile(col, row);
			}
			while (tile.HasPhysicalBlocker);

			return tile;
		}
	}
}
