using UnityEngine;

namespace Game {
    /// <summary>
    /// Represents a type of mouse input process.
    /// </summary>
    internal interface InputProcess {

        /// <summary>
        /// Id of the tile item this process places or acts on.
        /// </summary>
        string TileItemId { get; set; }
        TileItem SourceTileItem { get; set; }
        /// <summary>
        /// When true, the process is expected to pause while the pointer is over UI.
        /// </summary>
        bool SuspendIfOverUi { get; }
        GameObject Requestor { get; set; }
        /// <summary>
        /// When true, open sub panels are closed before Start runs.
        /// </summary>
        bool CloseSubPanelsBeforeStart { get; }

        /// <summary>
        /// The interface to start this mouse input process.
        /// </summary>
        void Start();


        /// <summary>
        /// The interface to process this mouse input.
        /// </summary>
        void Process();


        /// <summary>
        /// The interface to pause this mouse input process. This method will be called whenever there
        /// happens interruptions while this process is active. Some 'idle' input processes
        /// such as 'SelectZoneProcess' does nothing here.
        /// For blocking process such as placing objects, clicking during UI components can
        /// cause fatal errors, nothing worked for this scenario, so when a new UI component
        /// starts, this process should remove the mouse instance since there is no proper way
        /// to end this player input process.
        /// </summary>
        void Pause();


        /// <summary>
        /// The interface to resume the paused mouse input process. Just to balance pause().
        /// </summary>
        void Resume();
    }
}
