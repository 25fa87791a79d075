namespace Game
{
    /// <summary>
    /// Goal: a tile holding one of the listed objects on the layer, whose position no character
    /// holds in the global reservations.
    /// </summary>
    public class UnreservedObjectGoalIdentifier : ObjectGoalIdentifier
    {
        public UnreservedObjectGoalIdentifier(string[] objectsList, string layer) : base(objectsList, layer)
        {
        }

        public override bool IsGoal(Tile tile)
        {
            return base.IsGoal(tile) && !GlobalReservationManager.IsPositionReserved(tile.Position);
        }
    }
}
