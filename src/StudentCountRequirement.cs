using Common;
using Common.Query;

namespace Game
{
    /// <summary>
    /// Requirement to have a given number of students in the school.
    /// </summary>
    [Group("Student")]
    public class StudentCountRequirement : GrantRequirement
    {
        /// <summary>
        /// Minimum student count to have to meet the requirement.
        /// </summary>
        public NamedInt studentCount
        {
            get;
            set;
        }

        /// <see cref="GrantRequirement.IsMet"/>
        public override bool IsMet()
        {
            // Zero or negative targets are rejected, because they would make the requirement
            // always met.
            Assertion.Assert(studentCount.Value > 0);

            int count = QuerySystem.Query<int>("GetStudentCount");
            // Met when the current student count, from the "GetStudentCount" query, reaches the
            // target.
            return count >= studentCount.Value;
        }

        /// <see cref="GrantRequirement.Description"/>
        public override string Description
        {
            get {
                string msg = LocalizationCenter.GetTranslation("ReachXStudents");
                return msg.FormatWith(studentCount.Value);
            }
        }
    }
}
