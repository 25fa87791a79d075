/*
 * Lets the player extend the route that the route manager holds as open by picking tiles with the
 * mouse. Each Process call moves the tile selector. It then rejects tiles that are off the grid,
 * physically blocked or already used by a route of this type, and rejects tiles not reachable by
 * connection from the last waypoint. On left-button release it either adds a waypoint or closes
 * the route. All changes to routes go out as signals. The route manager and open route are fetched
 * lazily, and the cached open route is cleared whenever a new route is opened, so the next Process
 * call re-reads it. Start must run before Process because it fetches the grid.
 */
using Common.Math;
using Common.Query;
using Common.Signal;
using UnityEngine;

namespace Game
{
	internal class AddRoutePositionProcess : InputProcessAdapter
	{
		private readonly TileSelector tileSelector;
		private readonly RoutePositionView positionView;

		private TileGrid grid;
		private readonly RouteType routeType;

		private Route openRoute;
		private RouteManager routeManager;

		/// <summary>
		/// Last tile the open-line redraw was sent for; a redraw is only dispatched when the
		/// selector lands on a different tile than this.
		/// </summary>
		private IntVector2 currentPosition = new IntVector2();

		public AddRoutePositionProcess(TileSelector tileSelector, RoutePositionView positionView, RouteType routeType)
		{
			this.tileSelector = tileSelector;
			this.positionView = positionView;
			this.routeType = routeType;
			Assertion.AssertNotNull(this.routeType);
		}

		public override void Start()
		{
			this.grid = QuerySystem.Query<TileGrid>("GetTileGrid");
			Assertion.AssertNotNull(this.grid);

			this.tileSelector.MoveToMousePosition();
			this.tileSelector.Show();

			this.DoCustomStart();
		}

		protected virtual void DoCustomStart()
		{
			this.positionView.ShowAsWaypoint();
			this.positionView.HideNumber();
			Signal signal = GameSignals.OPEN_NEW_ROUTE;
			signal.ClearParameters();
			signal.AddParameter("RouteType", this.routeType);
			signal.Dispatch();

			GameSignals.DISABLE_CLOSE_ROUTE.Dispatch();

			// Cleared after OPEN_NEW_ROUTE is dispatched so that CacheRequiredObjects reads the
			// route manager's new open route on the next Process call.
			this.ClearOpenRoute();
		}

		public override void Process()
		{
			// UpdateTileSelector only marks the selector by grid presence and blockers; the
			// stricter checks below can still mark it invalid for this frame.
			this.UpdateTileSelector();

            Tile tile = this.grid.GetTile(this.tileSelector.CurrentPosition);

			if(tile == null)
			{
                this.MarkAsInvalid();
				// Off-grid sentinel: no real tile can equal it, so returning to any valid tile
				// triggers a fresh redraw.
				this.currentPosition.Set(-1000, -1000);
				return;
			}

			if (tile.HasPhysicalBlocker)
			{
				this.currentPosition.Set(this.tileSelector.CurrentPosition);
				this.MarkAsInvalid();
				return;
			}
            
			// Must run before IsValidPosition and the waypoint checks, which dereference openRoute
			// and routeManager.
			this.CacheRequiredObjects();
			if(!this.IsValidPosition(this.tileSelector.CurrentPosition))
			{
				this.currentPosition.Set(this.tileSelector.CurrentPosition);
				this.MarkAsInvalid();
				return;
			}

			// Reachability is only checked once the route has a waypoint, so the first waypoint
			// may be any free, unblocked tile.
			if (this.openRoute.WaypointCount > 0)
			{
				// reachability
                Tile currentTile = grid.GetTile(this.openRoute.LastWaypoint);
				if(!TileUtils.CanReachByConnection(currentTile, tile))
				{
					this.MarkAsInvalid();
					return;
				}

				// Avoids dispatching the redraw every frame while the mouse stays on one tile.
				if(!this.currentPosition.Equals(this.tileSelector.CurrentPosition))
				{
					this.currentPosition.Set(this.tileSelector.CurrentPosition);

					Signal signalOpen = GameSignals.REDRAW_OPEN_LINE_ROUTE;
					signalOpen.ClearParameters();
					signalOpen.AddParameter("TilePosition", this.currentPosition);
					signalOpen.Dispatch();

				}
			}

			this.ShowDefaultPositionView(this.tileSelector.CurrentPosition);
			// Acts on button release, not press, and only when the selector is still marked valid.
			if(Input.GetMouseButtonUp(0) && this.tileSelector.Valid)
			{
				this.DispatchSignalOnClick(tile.Position);
				GameSignals.UI_CLICKED.Dispatch();
			}
		}

		private void CacheRequiredObjects()
		{
            if (this.routeManager == null)
			{
				this.routeManager = QuerySystem.Query<RouteManager>("GetRouteManager");
				Assertion.AssertNotNull(this.routeManager);
			}

            if (this.openRoute == null)
			{
				this.openRoute = this.routeManager.OpenRoute;
			}	
		}

		/// <summary>
		/// Tiles already in a route are normally rejected, but the open route's first waypoint (to
		/// loop) and its terminal positions (to close) are allowed because clicking them closes the
		/// route.
		/// </summary>
		protected virtual bool IsValidPosition(IntVector2 position)
		{
			if(this.IsLoopingPosition(position))
			{
				return true;
			}

			if(this.openRoute.IsTerminalPosition(position))
			{
				return true;
			}

            return !this.routeManager.HasRoutePosition(this.routeType, position);
		}

		private bool IsLoopingPosition(IntVector2 position)
		{
			// Needs more than one waypoint, so a route with a single waypoint cannot loop back
			// onto its own start.
			return this.openRoute.WaypointCount > 1 && this.openRoute.FirstWaypoint.Equals(position);
		}

		private void MarkAsInvalid()
		{
			this.tileSelector.MarkAsInvalid();

			this.positionView.ShowAsUnreachable();
			GameSignals.HIDE_OPEN_LINE_ROUTE.Dispatch();
		}

		protected virtual void ShowDefaultPositionView(IntVector2 position)
		{
			if(IsLoopingPosition(position))
			{
				this.positionView.ShowAsLoop();
			}	
			else if(this.openRoute.IsTerminalPosition(position))
			{
				this.positionView.ShowAsViceVersa();
			}
			else
			{
				this.positionView.ShowAsWaypoint();
			}	
			this.positionView.HideNumber();
		}

		protected virtual void DispatchSignalOnClick(IntVector2 position)
		{
			// Same cases that ShowDefaultPositionView draws as loop or vice versa; any other valid
			// tile becomes a new waypoint.
			if(this.IsLoopingPosition(position) || this.openRoute.IsTerminalPosition(position))
			{
				this.CloseRoute(position);
			}
			else
			{
				Signal signal = GameSignals.ADD_ROUTE_POSITION;
				signal.ClearParameters();
				signal.AddParameter("TilePosition", position);
				signal.Dispatch();
			}
		}

		/// <summary>
		/// Closes the route at the clicked tile, drops the cached route, and immediately opens a
		/// new route of the same type so drawing can continue. Then it dispatches
		/// TOGGLE_ON_ADD_JANITOR_ROUTE.
		/// </summary>
		protected void CloseRoute(IntVector2 position)
		{
			Signal signal = GameSignals.CLOSE_ROUTE;
			signal.ClearParameters();
			signal.AddParameter("TilePosition", position);
			signal.Dispatch();
			this.ClearOpenRoute();

			Signal signalOpen = GameSignals.OPEN_NEW_ROUTE;
			signalOpen.ClearParameters();
			signalOpen.AddParameter("RouteType", this.RouteType);
			signalOpen.Dispatch();

			GameSignals.TOGGLE_ON_ADD_JANITOR_ROUTE.Dispatch();
		}

		private void UpdateTileSelector()
		{
			this.tileSelector.MoveToMousePosition();

            Tile tile = this.grid.GetTile(this.tileSelector.CurrentPosition);

			// With no tile there is nothing to test for blockers, so the selector is marked
			// invalid and the check ends.
			if(tile == null)
			{
				this.tileSelector.MarkAsInvalid();
                return;
			}

			if (tile.HasPhysicalBlocker)
			{
				this.tileSelector.MarkAsInvalid();
			}
			else 
			{
				this.tileSelector.MarkAsValid();
			}
		}

		public override void Pause()
		{
			this.tileSelector.Hide();
			// The open line is hidden here, but Resume does not redraw it; it reappears when the
			// selector next moves to a different reachable tile.
			GameSignals.HIDE_OPEN_LINE_ROUTE.Dispatch();
		}

		public override void Resume()
		{
			this.tileSelector.Show();
		}

		protected RoutePositionView PositionView
		{
			get
			{
				return this.positionView;
			}
		}
        protected RouteType RouteType
		{
			get
			{
				return this.routeType;
			}
		}
		
		public override bool CloseSubPanelsBeforeStart
		{
			get
			{
				return false;
			}
		}
        protected Route OpenRoute
		{
			get
			{
				return this.openRoute;
			}
		}

		protected IntVector2 CurrentPosition
		{
			get
			{
				return this.currentPosition;
			}
		}

		protected TileSelector TileSelector
		{
			get
			{
				return this.tileSelector;
			}
		}

		protected RouteManager RouteManager
		{
			get
			{
				return this.routeManager;
			}
		}

		protected void ClearOpenRoute()
		{
			this.openRoute = null;
		}

	}
}
