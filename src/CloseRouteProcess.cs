/*
 * Extends the add-position step so the open route can be closed: a position is also accepted when
 * it is the open route's first waypoint, the marker shows a loop while hovering there and vice
 * versa elsewhere, and a click calls CloseRoute.
 */
using Common.Math;
using UnityEngine;

namespace Game
{
    internal class CloseRouteProcess : AddRoutePositionProcess
    {
        public CloseRouteProcess(TileSelector tileSelector, RoutePositionView positionView, RouteType routeType) : base(tileSelector, positionView, routeType)
        {
        }

        protected override void DoCustomStart()
        {
            // The override ignores its argument, so passing null here is harmless.
            ShowDefaultPositionView(null);
            ClearOpenRoute();
        }

        public override void Process()
        {
            base.Process();

            if (TileSelector.Valid && OpenRoute != null && OpenRoute.WaypointCount > 0)
                if (CurrentPosition.Equals(OpenRoute.GetWaypoint(0)))
                    PositionView.ShowAsLoop();
                else
                    PositionView.ShowAsViceVersa();
        }

        protected override bool IsValidPosition(IntVector2 position)
        {
            if (base.IsValidPosition(position)) return true;

            // A route without waypoints has no first waypoint to close onto.
            if (OpenRoute.WaypointCount == 0) return false;

            var routeAtPosition = RouteManager.GetRouteAt(RouteType, position);
            Assertion.AssertNotNull(routeAtPosition);
            // Reference comparison: only the open route object itself qualifies, not another route
            // that compares equal.
            if ((object)routeAtPosition != (object)OpenRoute) return false;

            return position.Equals(OpenRoute.FirstWaypoint);
        }

        protected override void ShowDefaultPositionView(IntVector2 position)
        {
            PositionView.ShowAsViceVersa();
            // The default marker never shows a waypoint number.
            PositionView.HideNumber();
        }

        protected override void DispatchSignalOnClick(IntVector2 position)
        {
            CloseRoute(position);
        }
    }
}
