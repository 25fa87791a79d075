/*
 * Moves an existing object: the object-placement selector follows the mouse without charging
 * funds, and a valid left release orders a move task instead of adding an object. A completed or
 * refused move and a right release both switch the pointer to "Nothing" mode.
 */
using UnityEngine;

namespace Game
{
    internal class MoveInputProcess : ObjectInputProcess
    {
        public MoveInputProcess(Camera referenceCamera, ObjectTilesSelector selector, PointerInfoDisplay pointerInfo)
            : base(referenceCamera, selector, pointerInfo, false)
        {
        }

        public override void Process()
        {
            base.Process();

            if (Input.GetMouseButtonUp(1))
            {
                ChangeToNormal();
            }
        }

        protected override void ProcessClick()
        {
            // A missing or inactive object cannot be moved, so the mode simply ends.
            if (SourceTileItem.ObjectData == null || !SourceTileItem.ObjectData.Active)
            {
                ChangeToNormal();
                return;
            }

            Common.Signal.Signal signal = GameSignals.ADD_MOVE_TASK;
            signal.ClearParameters();
            signal.AddParameter("ObjectData", SourceTileItem.ObjectData);
            // The selector's min tile is the move target, with the orientation from the selector
            // not passed.
            signal.AddParameter("TilePosition", Selector.MinTilePosition);
            signal.Dispatch();

            ChangeToNormal();
        }

        private void ChangeToNormal()
        {
            Common.Signal.Signal signal = GameSignals.CHANGE_POINTER_BEHAVIOUR;
            signal.ClearParameters();
            signal.AddParameter("InputMode", "Nothing");
            signal.Dispatch();
        }
    }
}
