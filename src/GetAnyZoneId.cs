/*
 * Looks up the zones of the configured type and writes the id of one usable zone into the result
 * variable. It fails when there are no zones or when random picking finds no usable one. The zone
 * list is fetched on the first Start and reused on later calls.
 */
using Common;
using GoapBrain;
using Common.Math;
using Common.Utils;

using System;

using Random = UnityEngine.Random;

namespace Game
{
    /// <remarks>
    /// This goap action gets the id of any zone of the specified type.
    /// </remarks>
    [Group("Game.Zone")]
    class GetAnyZoneId : GoapAtomAction
    {
        /// <summary>
        /// Fetched once and reused. It stays null, and is fetched again on the next Start, if the
        /// lookup returned null.
        /// </summary>
        private SimpleList<Zone> zoneList;

        public NamedString zoneType { get; set; }

        [EditorHint("Selection")]
        public NamedInt result { get; set; }

        public override GoapResult Start(GoapAgent agent)
        {
            if (null == zoneList)
            {
                zoneList = ZoneManager.GetZonesOfType(zoneType.Value);
            }

            if (null == zoneList || zoneList.Count == 0)
            {
                return GoapResult.FAILED;
            }

            Zone resolvedZone = ResolveZone(zoneList);
            if (null == resolvedZone)
            {
                return GoapResult.FAILED;
            }

            result.Value = resolvedZone.Id;

            return GoapResult.SUCCESS;
        }

        private Zone ResolveZone(SimpleList<Zone> zoneList)
        {
            // Picks randomly with replacement, so a usable zone can still be missed. For example,
            // 3 zones give 15 draws, and if only one of them is usable, each draw has a
            // one-in-three chance of hitting it.
            int tryCount = zoneList.Count * 5;
            for (int i = 0; i < tryCount; i++)
            {
                var resolvedZone = zoneList[Random.Range(0, zoneList.Count)];
                if (resolvedZone.IsUsable)
                {
                    return resolvedZone;
                }
            }

            return null;
        }
    }
}
