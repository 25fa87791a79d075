using Common;
using GoapBrain;
using Common.Math;
using Common.Utils;


namespace Game
{
    /// <remarks>
    /// This action resolves a random position in any of the zone objects
    /// of type zoneType. The resolved position should not have any
    /// physical blocker or any other object.
    /// </remarks>
    [Group("Game.Character")]
    public class MoveToNearestZoneWithOpenSpace : MoveToNearestZone
    {
    }
}
