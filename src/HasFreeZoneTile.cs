/*
 * Reports true as soon as any usable zone of the type has a tile that has no physical blocker and
 * does not hold the configured layer. Zones are scanned in list order, and each zone's positions
 * are checked until one such tile turns up.
 */
using System.Linq;

using Common;
using GoapBrain;
using Common.Math;
using Common.Utils;

namespace Game
{
    /// <summary>
    /// Resolves whether there is a zone of a given type
    /// which has still free tiles in it.
    /// </summary>
    [Group("Game.Zone")]
    public class HasFreeZoneTile : GoapBrain.ConditionResolver
    {
        private SimpleList<Zone> zones;

        /// <summary>
        /// Despite its name, this value is passed as a zone type to the zone lookup.
        /// </summary>
        public NamedString zoneId { get; set; }

        public NamedString layer { get; set; }

        protected override bool Resolve(GoapAgent agent)
        {
            if (null == zones)
            {
                zones = ZoneManager.GetZonesOfType(zoneId.Value);
            }

            if (null == zones) return false;

            for (int i = 0; i < zones.Count; i++)
            {
                var zone = zones[i];
                if (!zone.IsUsable) continue;

                if (HasFreeTile(zone)) return true;
            }

            return false;
        }

        /// <summary>
        /// Resolves the tile grid on every call and checks the zone's world positions one by one.
        /// It returns true on the first tile that has neither a physical blocker nor the configured
        /// layer.
        /// </summary>
        private bool HasFreeTile(Zone zone)
        {
            var tileGrid = TileUtils.ResolveTileGrid();
            var positions = zone.Positions;
            foreach (var worldPos in positions)
            {
                var tile = tileGrid.GetTile(worldPos);
                if (!tile.HasPhysicalBlocker && !tile.Contains(layer.Value))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
