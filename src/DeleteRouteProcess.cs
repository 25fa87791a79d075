/*
 * Lets the player delete routes of one route type. Each frame the route under the tile selector is
 * highlighted, and releasing the left mouse button over it deletes it. The route manager is
 * queried on the first Process call, not in Start, and then kept.
 */
using Common.Query;
using UnityEngine;

namespace Game
{
    internal class DeleteRouteProcess : InputProcessAdapter
    {
        private readonly TileSelector tileSelector;
        private readonly RouteType routeType;

        private RouteManager routeManager;
        private Route hoveredRoute;

        public DeleteRouteProcess(TileSelector tileSelector, RouteType routeType)
        {
            this.tileSelector = tileSelector;
            this.routeType = routeType;
        }

        public override void Start()
        {
            GameSignals.CANCEL_OPEN_ROUTE.Dispatch();
            GameSignals.DISABLE_CLOSE_ROUTE.Dispatch();

            tileSelector.MoveToMousePosition();
            tileSelector.Hide();
        }

        public override void Process()
        {
            tileSelector.MoveToMousePosition();
            CacheRequiredObjects();
            Route route = routeManager.GetRouteAt(routeType, tileSelector.CurrentPosition);
            ProcessHoveredRoute(route);

            if (Input.GetMouseButtonUp(0) && route != null)
            {
                // Cleared before the delete so the next ProcessHoveredRoute sees no previous route
                // and does not try to restore the deleted one to normal display.
                hoveredRoute = null;
                routeManager.DeleteRoute(route);
                GameSignals.UI_CLICKED.Dispatch();
            }
        }

        private void CacheRequiredObjects()
        {
            if (routeManager == null)
            {
                routeManager = QuerySystem.Query<RouteManager>("GetRouteManager");
                Assertion.AssertNotNull(routeManager);
            }
        }

        /// <summary>
        /// Acts only when the route under the pointer changes, including from or to null. The old
        /// route goes back to normal display, and the new one, if any, is shown selected with all
        /// its waypoints hovered.
        /// </summary>
        private void ProcessHoveredRoute(Route route)
        {
            if (hoveredRoute == route)
                return;

            if (hoveredRoute != null)
            {
                routeManager.ShowAsNormal(hoveredRoute);
            }

            hoveredRoute = route;

            if (hoveredRoute != null)
            {
                routeManager.ShowAsSelected(hoveredRoute);
                routeManager.ShowAllWaypointsAsHovered(hoveredRoute);
            }
        }

        public override bool CloseSubPanelsBeforeStart => false;
    }
}
