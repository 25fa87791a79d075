/*
 * Finds which route owns a waypoint. Routes are stored per RouteType and, within a type, under the
 * hash code of each waypoint position. Adding to a key already in use replaces the route there.
 * Update moves one waypoint's entry and must be called while the route still holds the old
 * position at that index.
 */
using System.Collections.Generic;

using Common.Math;
using Common;

namespace Game {
    public class RouteWaypointMap {
        private Dictionary<RouteType, Dictionary<int, Route>> map = new Dictionary<RouteType, Dictionary<int, Route>>();

        public void Add(Route route, IntVector2 position) {
            Dictionary<int, Route> routeTypeMap = map.Find(route.Type);
            if (routeTypeMap == null) {
                routeTypeMap = new Dictionary<int, Route>();
                map[route.Type] = routeTypeMap;
            }
            routeTypeMap[position.GetHashCode()] = route;
        }

        public Route Find(RouteType routeType, IntVector2 position) {
            Dictionary<int, Route> routeTypeMap = map.Find(routeType);
            if (routeTypeMap == null) {
                return null;
            }
            return routeTypeMap.Find(position.GetHashCode());
        }

        /// <summary>
        /// Unknown types and positions are ignored.
        /// </summary>
        public void Remove(RouteType routeType, IntVector2 position) {
            Dictionary<int, Route> routeTypeMap = map.Find(routeType);
            if (routeTypeMap == null) {
                return;
            }
            routeTypeMap.Remove(position.GetHashCode());
        }

        /// <summary>
        /// The route's type must have been added before; the entry for each of its current
        /// waypoints is removed.
        /// </summary>
        public void Remove(Route route) {
            Dictionary<int, Route> routeTypeMap = map.Find(route.Type);
            Assertion.AssertNotNull(routeTypeMap);
            for (int i = 0; i < route.WaypointCount; ++i) {
                routeTypeMap.Remove(route.GetWaypoint(i).GetHashCode());
            }
        }

        public void Update(Route route, int index, IntVector2 newPosition) {
            // For a looping route's last index, the old entry is kept and only the new position is
            // added.
            if (!route.IsLoop || index != route.WaypointCount - 1) {
                IntVector2 oldPosition = route.GetWaypoint(index);
                Remove(route.Type, oldPosition);
            }
            Add(route, newPosition);
        }

        public void Clear() {
            map.Clear();
        }
    }
}
