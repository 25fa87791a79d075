/*
 * Counts usable zones whose Classroom component has the configured year level, and meets the
 * requirement when that count reaches the inherited number. IsMet runs the base zone check first.
 * That check loads ZoneList and already rejects the case where even the unfiltered usable count
 * falls short.
 */
using Common;

namespace Game
{
    /// <summary>
    /// Requirement to have a number of zones of the same type.
    /// </summary>
    [Group("Classroom")]
    public class ClassroomWithYearLevelRequirement : GrantZoneRequirement
    {
        /// <summary>
        /// The value of the year level.
        /// </summary>
        public NamedInt yearLevel
        {
            get;
            set;
        }

        /// <see cref="GrantRequirement.IsMet"/>
        public override bool IsMet()
        {
            // The base check must run first because it fills ZoneList; without it the list could
            // still be null. Example: with number 2 and three usable classrooms, of which one
            // matches the year level, the count is 1, so the result is false.
            if (!base.IsMet())
            {
                return false;
            }

            int validZones = 0;
            for (int i = 0; i < ZoneList.Count; i++) {
                Zone zone = ZoneList[i];
                Classroom classroom = zone.GetComponent<Classroom>();
                if (zone.IsUsable && classroom.YearLevel == yearLevel.Value) {
                    validZones++;
                }
            }

            return validZones >= NumberValue;
        }

        /// <see cref="GrantRequirement.Description"/>
        public override string Description
        {
            get {
                string build = LocalizationCenter.GetTranslation("BuildDescriptiveZone");
                string ylString = YearLevel.Convert(yearLevel.Value).LocalizedDescription;

                ZoneType zone = ZoneType.ConvertFromId(ZoneTypeValue);
                string zoneString = LocalizationCenter.GetTranslation(zone.DescriptionId);

                if (NumberValue == 1)
                {
                    return build.FormatWith(ylString, zoneString);
                }
                else
                {
                    // For any count other than 1, the count becomes the third template argument
                    // and is shown in parentheses, for example "(3)".
                    build += " ({2})";
                    return build.FormatWith(ylString, zoneString, NumberValue);
                }
            }
        }
    }
}
