/*
 * Grant requirement met when at least one classroom zone of the configured year level has a
 * teacher. The classroom zones are fetched from ZoneManager on the first check and kept for later
 * checks. Description fills a localized template with the year level's localized name.
 */
using Common;
using Common.Utils;

namespace Game
{
    [Group("Staff")]
    public class AssignTeacherToClassroomRequirement : GrantRequirement
    {
        public NamedInt yearLevel
        {
            get;
            set;
        }

        public override bool IsMet()
        {
            // The lookup runs lazily, and a null result leaves the field null, so the lookup is
            // tried again on the next check.
            if (classZones == null)
            {
                classZones = ZoneManager.GetZonesOfType(ZoneType.CLASS.Id);
            }
            if (classZones == null || classZones.Count <= 0 ) {
                return false;
            }
            for (int i = 0; i < classZones.Count; i++) {
                Classroom classroom = classZones[i].GetComponent<Classroom>();
                if (classroom.YearLevel == yearLevel.Value && classroom.HasTeacher) {
                    return true;
                }
            }
            return false;
        }

        public override string Description
        {
            get {
                string translation = LocalizationCenter.GetTranslation("AssignTeacherToXClassroom");
                return translation.FormatWith(YearLevel.Convert(yearLevel.Value).LocalizedDescription);
            }
        }
        private SimpleList<Zone> classZones;
    }
}
