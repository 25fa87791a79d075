/*
 * Defines a closed set of route kinds. The private constructor leaves JANITOR (id 1) and
 * SECURITY_GUARD (id 2) as the only instances, so they can be compared by reference. Convert maps
 * a stored id back to its instance, for example 2 to SECURITY_GUARD. An id missing from ALL makes
 * the dictionary indexer throw KeyNotFoundException.
 */
using System.Collections.Generic;

namespace Game {
    public class RouteType {

        public static readonly RouteType JANITOR;
        public static readonly RouteType SECURITY_GUARD;

        private static readonly Dictionary<int, RouteType> ALL;

        private readonly int id;
        private readonly string descriptionId;

        private RouteType(int id, string descriptionId) {
            this.id = id;
            this.descriptionId = descriptionId;
        }

        public static RouteType Convert(int routeId) {
            return ALL[routeId];
        }

        public int Id {
            get { return id; }
        }

        public string DescriptionId {
            get { return descriptionId; }
        }

        static RouteType() {
            JANITOR = new RouteType(1, "Janitor");
            SECURITY_GUARD = new RouteType(2, "SecurityGuard");

            var temp = new Dictionary<int, RouteType>();
            temp.Add(JANITOR.Id, JANITOR);
            temp.Add(SECURITY_GUARD.Id, SECURITY_GUARD);
            ALL = temp;
        }
    }
}
