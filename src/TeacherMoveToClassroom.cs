/*
 * Restricts which classroom tiles a teacher may move to: a tile with nothing on the Objects layer
 * is accepted, while one that is physically blocked or holds a StudentChair is rejected.
 */
using Common;

namespace Game {
    /// <summary>
    /// A specialized MoveToZoneTile for moving teacher to a classroom tile.
    /// </summary>
    [Group("Game.Teacher")]
    class TeacherMoveToClassroom : MoveToZoneTile {
        protected override bool IsValid(Tile tile) {
            const string OBJECTS_LAYER_NAME = "Objects";
            TileItem tileItem = tile.GetItem(OBJECTS_LAYER_NAME);
            if (tileItem == null) {
                return true;
            }
            if (tile.HasPhysicalBlocker) {
                return false;
            }
            if (tileItem.Data.ItemId.Equals("StudentChair")) {
                return false;
            }
            return true;
        }
    }
}
