/*
 * Counts usable zones of the inherited zone type whose gender index matches the configured gender,
 * and meets the requirement when that count reaches number. The gender string is converted once,
 * by whichever of IsMet or Description runs first, and the result is reused.
 */
using Common;

namespace Game
{
    [Group("Toilet")]
    public class ToiletWithGenderRequirement : GrantZoneRequirement
    {
        private Gender genderInstance;

        public NamedString gender
        {
            get;
            set;
        }

        public override bool IsMet()
        {
            // The base check fills ZoneList and already fails when the usable zones of every
            // gender together fall short of number.
            if (!base.IsMet())
            {
                return false;
            }

            if (genderInstance == null)
            {
                genderInstance = Gender.Convert(gender.Value);
            }
            
            int validZones = 0;
            for (int i = 0; i < ZoneList.Count; i++) {
                Zone zone = ZoneList[i];
                // Example: with number 1 and one usable zone of another gender, the base check
                // passes but this count is 0, so the result is false.
                if (zone.IsUsable && zone.GenderIndex == genderInstance.Index)
                {
                    validZones++;
                }
            }

            return validZones >= NumberValue;
        }

        public override string Description
        {
            get {
                string build = LocalizationCenter.GetTranslation("BuildDescriptiveZone");

                ZoneType zone = ZoneType.ConvertFromId(ZoneTypeValue);
                string zoneString = LocalizationCenter.GetTranslation(zone.DescriptionId);
                if (genderInstance == null) {
                    genderInstance = Gender.Convert(gender.Value);
                }

                if (NumberValue == 1)
                {
                    return build.FormatWith(genderInstance.LocalizedDescription, zoneString);
                }
                else
                {
                    // For any number other than 1, the count is appended as a third argument and
                    // shown in parentheses.
                    build += " ({2})";
                    return build.FormatWith(genderInstance.LocalizedDescription, zoneString, NumberValue);
                }
            }
        }
    }
}
