/*
 * Requirement met once the "HasSchoolYearStarted" query returns true; the query runs again on
 * every check and the class holds no state. Its description is a single fixed translation with no
 * arguments.
 */
using Common;
using Common.Query;
using Common.Utils;
using UnityEngine;

namespace Game
{
    [Group("Misc")]
    public class StartSchoolYearRequirement : GrantRequirement
    {
        /// <see cref="GrantRequirement.IsMet"/>
        public override bool IsMet()
        {
            bool schoolYearHasStarted = QuerySystem.Query<bool>("HasSchoolYearStarted");
            return schoolYearHasStarted;
        }

        /// <see cref="GrantRequirement.Description"/>
        public override string Description
        {
            get
            {
                return LocalizationCenter.GetTranslation("StartSchoolYearLowercase");
            }
        }
    }
}
