using Common.Math;

namespace Game
{
    /// <summary>
    /// A seat in a classroom, reserved by one student id at a time. Saved with InstanceWriter.
    /// </summary>
    public class StudentSlot
    {
        private const int NO_STUDENT = -1;

        private IntVector2 position = new IntVector2();
        private int reserveeStudentId = NO_STUDENT;

        public StudentSlot()
        {
        }

        public StudentSlot(IntVector2 position)
        {
            this.position.Set(position);
        }

        /// <summary>
        /// Copied in, so a caller may reuse the vector it passes.
        /// </summary>
        [Persist]
        public IntVector2 Position
        {
            get { return position; }
            set { position.Set(value); }
        }

        /// <summary>
        /// -1 while the seat is free.
        /// </summary>
        [Persist(NO_STUDENT)]
        public int ReserveeStudentId
        {
            get { return reserveeStudentId; }
            set { reserveeStudentId = value; }
        }

        public bool Reserved
        {
            get { return reserveeStudentId != NO_STUDENT; }
        }

        public void Reserve(int studentId)
        {
            reserveeStudentId = studentId;
        }

        public void Clear()
        {
            reserveeStudentId = NO_STUDENT;
        }
    }
}
