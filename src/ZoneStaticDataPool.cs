/*
 * Pool of zone static data that, while it exists, answers GetZoneStaticData queries by looking up
 * the ZoneType parameter through Find, and removes that resolver on destroy.
 */
using Common.Utils;
using Common.Query;

namespace Game
{
    /// <summary>
    /// Class for holding a static data pool of zone static data
    /// </summary>
    public class ZoneStaticDataPool : DataClassPool<ZoneStaticData>
    {

        public ZoneStaticDataPool()
        {
            
        }

        public override void Awake()
        {
            base.Awake();
            QuerySystem.RegisterResolver("GetZoneStaticData", (IQueryRequest request) =>
            {
                // A missing or non-string parameter becomes null before the lookup.
                string zoneType = request.GetParameter("ZoneType") as string;
                return Find(zoneType);
            });
        }

        void OnDestroy()
        {
            QuerySystem.RemoveResolver("GetZoneStaticData");
        }

    }
}
