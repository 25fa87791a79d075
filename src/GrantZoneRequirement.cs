/*
 * Requirement met when enough zones of a configured type are usable. IsMet fetches the zones of
 * that type from ZoneManager once, keeps the list and counts the usable ones against number.
 * Description builds a localized "Build" phrase. Subclasses read the cached list, number and type
 * id through the protected accessors and narrow the count further.
 */
using Common;
using Common.Utils;

namespace Game
{
    /// <summary>
    /// Requirement to have a number of zones of the same type.
    /// </summary>
    [Group("Zone")]
    public class GrantZoneRequirement : GrantRequirement
    {
        private SimpleList<Zone> zoneList;

        /// <summary>
        /// Id of the zone type of which to count.
        /// </summary>
        public NamedString zoneType
        {
            get;
            set;
        }

        /// <summary>
        /// Number of zones that need to match the type to qualify.
        /// </summary>
        public NamedInt number
        {
            get;
            set;
        }

        /// <see cref="GrantRequirement.IsMet"/>
        public override bool IsMet()
        {
            Assertion.AssertNotEmpty(zoneType.Value);
            Assertion.Assert(number.Value > 0);

            // A null result is not cached, so the lookup runs again on the next call.
            if (zoneList == null)
            {
                zoneList = ZoneManager.GetZonesOfType(zoneType.Value);
            }

            // A missing or empty list fails before any counting, whatever number is.
            if (zoneList == null || zoneList.Count == 0)
            {
                return false;
            }

            int validZones = 0;
            for (int i = 0; i < zoneList.Count; i++)
            {
                if (zoneList[i].IsUsable)
                {
                    validZones += 1;
                }
            }

            // Example: zones that are usable, unusable and usable, with number 2, give a count of
            // 2, so the result is true.
            return validZones >= number.Value;
        }

        /// <see cref="GrantRequirement.Description"/>
        public override string Description
        {
            get
            {
                string build = LocalizationCenter.GetTranslation("Build");
                ZoneType zone = ZoneType.ConvertFromId(zoneType.Value);
                string value = LocalizationCenter.GetTranslation(zone.DescriptionId);

                if (number.Value <= 1)
                {
                    return "{0} {1}".FormatWith(build, value);
                }
                else
                {
                    return "{0} {1} ({2})".FormatWith(build, value, number.Value);
                }
            }
        }

        /// <summary>
        /// Null until IsMet has found a list; subclasses read it only after base IsMet returns
        /// true.
        /// </summary>
        protected SimpleList<Zone> ZoneList {
            get { return zoneList; }
        }
        protected int NumberValue {
            get { return number.Value; }
        }
        protected string ZoneTypeValue {
            get { return zoneType.Value; }
        }
    }
}
