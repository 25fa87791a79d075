namespace Game
{
    /// <summary>
    /// Lets a character take part in route patrols: it joins a RouteAssignmentManager, which gives
    /// it a route.
    /// </summary>
    public class RouteAgent : AcademiaComponent
    {
        private RouteAssignment assignment;

        /// <summary>
        /// Called on every hire and load of the pooled character.
        /// </summary>
        public void Init(RouteAssignmentManager manager)
        {
            manager.Add(this);
        }

        /// <summary>
        /// Null while the agent has no route; set by RouteAssignment.
        /// </summary>
        public RouteAssignment Assignment
        {
            get { return assignment; }
            internal set { assignment = value; }
        }

        /// <summary>
        /// The route to patrol, or null.
        /// </summary>
        public Route Route
        {
            get { return assignment == null ? null : assignment.Route; }
        }
    }
}
