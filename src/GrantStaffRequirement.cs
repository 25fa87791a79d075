using Common;

namespace Game
{
    /// <summary>
    /// Requirement to have a number of staff.
    /// </summary>
    [Group("Staff")]
    public class GrantStaffRequirement : GrantRequirement
    {
        /// <summary>
        /// Type of staff of which to count.
        /// </summary>
        public NamedString staffType
        {
            get;
            set;
        }

        /// <summary>
        /// Number of staff that need to match the staff type to qualify.
        /// </summary>
        public NamedInt number
        {
            get;
            set;
        }

        /// <see cref="GrantRequirement.IsMet"/>
        public override bool IsMet()
        {
            Assertion.AssertNotEmpty(staffType.Value);
            // Zero or negative counts are rejected, because they would make the requirement
            // trivially met.
            Assertion.Assert(number.Value > 0);

            StaffType st = StaffType.ConvertFromId(staffType.Value);
            // Met when the global count of that staff type is at least the configured number.
            return st.Count >= number.Value;
        }

        /// <see cref="GrantRequirement.Description"/>
        public override string Description
        {
            get {
                string hire = LocalizationCenter.GetTranslation("Hire");
                string value = LocalizationCenter.GetTranslation(staffType.Value);

                if (number.Value <= 1)
                {
                    return "{0} {1}".FormatWith(hire, value);
                }
                else
                {
                    return "{0} {1} ({2})".FormatWith(hire, value, number.Value);
                }
            }
        }
    }
}
