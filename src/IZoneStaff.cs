namespace Game {
    /// <summary>
    /// Represents a type of zone staff.
    /// </summary>
    public interface IZoneStaff<StaffType, HandlerType> where HandlerType : ZoneStaffHandler<StaffType> {

        /// <summary>
        /// Assigns the specified zone handler to be controlled.
        /// </summary>
        /// <param name="handler">zone handler</param>
        void AssignZoneHandler(HandlerType handler);


        /// <summary>
        /// Unassigns current zone handler.
        /// </summary>
        void ClearZoneHandler();


        /// <summary>
        /// Returns a zone id which the assigned zone handler manages, -1 when unassigned.
        /// </summary>
        /// <value>zone id managed by the assigned handler</value>
        int HandlerZoneId { get; }


        /// <summary>
        /// Returns whether this staff has a zone handler assigned or not.
        /// </summary>
        /// <value>true if assigned, false otherwise</value>
        bool HasZoneHandler { get; }


        /// <summary>
        /// Returns a zone handler assigned to this, null when unassigned.
        /// </summary>
        /// <value>assigned zone handler</value>
        HandlerType ZoneHandler { get; }
    }
}
