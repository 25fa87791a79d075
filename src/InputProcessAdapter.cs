/*
 * Base class that gives every input process no-op Start, Process, Pause and Resume hooks. It also
 * holds settable context that subclasses read, such as TileItemId, which some subclasses resolve
 * in Start, so it must be set before Start. By default a process suspends over UI and closes
 * sub-panels before starting.
 */
using UnityEngine;

namespace Game
{
    internal class InputProcessAdapter : InputProcess
    {
        private string tileItemId;
        private TileItem sourceTileItem;
        private GameObject requestor;

        public string TileItemId
        {
            get { return tileItemId; }
            set { tileItemId = value; }
        }

        public virtual bool SuspendIfOverUi => true;

        public TileItem SourceTileItem
        {
            get { return sourceTileItem; }
            set { sourceTileItem = value; }
        }

        public GameObject Requestor
        {
            get { return requestor; }
            set { requestor = value; }
        }

        public virtual bool CloseSubPanelsBeforeStart => true;

        public virtual void Start()
        {
        }

        public virtual void Process()
        {
        }

        public virtual void Pause()
        {
        }

        public virtual void Resume()
        {
        }
    }
}
