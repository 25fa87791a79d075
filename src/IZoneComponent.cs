namespace Game {

    /// <summary>
    /// Represents a zone component which has zone information. Have this interface for
    /// generalization.
    /// </summary>
    public interface IZoneComponent {

        /// <summary>
        /// Gets or sets a {@link Zone} which this component belongs to.
        /// </summary>
        /// <value>zone</value>
        Zone Zone { get; set; }


        /// <summary>
        /// Gets or sets a {@link Zone} id which this component belongs to.
        /// </summary>
        /// <value>zone id</value>
        [Persist]
        int ZoneId { get; set; }


        /// <summary>
        /// Gets whether this zone is active or not. A component is active if it has a zone id and
        /// the associated zone exists on the zone manager, inactive otherwise.
        /// </summary>
        /// <value>true if active, false otherwise</value>
        bool Active { get; }
    }
}
