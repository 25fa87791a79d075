/*
 * Holds one zone and the staff assigned to it. Init may be called only once per instance, and
 * staff are removed in last-in, first-out order.
 */
using Common;
using Common.Utils;

namespace Game
{
    /// <summary>
    /// Base class for objects who need managing staff within a zone
    /// </summary>
    public abstract class ZoneStaffHandler<StaffType>
    {

        Zone zone;
        readonly SimpleList<StaffType> staffList = new SimpleList<StaffType>();
        
        public ZoneStaffHandler()
        {
        }

        public virtual void Init(Zone zone)
        {
            Assertion.Assert(this.zone == null);
            this.zone = zone;
        }

        public int StaffCount
        {
            get { return staffList.Count; }
        }

        public Zone Zone
        {
            get { return zone; }
        }

        public void Add(StaffType staff)
        {
            staffList.Add(staff);
        }

        public StaffType RemoveOne()
        {
            // Takes the most recently added staff; callers must check StaffCount first, since an
            // empty list has no last index.
            StaffType staff = staffList[staffList.Count - 1];
            staffList.RemoveAt(staffList.Count - 1);
            return staff;
        }

    }
}
