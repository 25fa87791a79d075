namespace Game {
    /// <summary>
    /// Build modes.
    /// </summary>
    internal enum InputBuildMode {

        /// <summary>
        /// No mode active.
        /// </summary>
        NOTHING,


        /// <summary>
        /// A single object or a zone. Generally idle mode.
        /// </summary>
        SINGLE,


        /// <summary>
        /// Allows renting zones.
        /// </summary>
        ZONES,


        /// <summary>
        /// Allows building objects.
        /// </summary>
        OBJECTS,


        /// <summary>
        /// Allows building objects linearly.
        /// </summary>
        LINEAR,


        /// <summary>
        /// A rectangular area for in-door zone.
        /// </summary>
        RECTANGULAR,


        /// <summary>
        /// Selecting a teacher.
        /// </summary>
        HIRE_TEACHER,


        /// <summary>
        /// Selecting a student.
        /// </summary>
        ADD_STUDENT,


        /// <summary>
        /// Selecting a worker candidate.
        /// </summary>
        HIRE_WORKER,


        /// <summary>
        /// Selecting a cook candidate.
        /// </summary>
        HIRE_COOK
    }
}
