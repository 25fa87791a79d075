using System.Linq;

using Common;
using GoapBrain;
using Common.Math;

namespace Game
{
    /// <remarks>
    /// Given a zone of type and id as input, this action gets a predefined
    /// zone object with certain name (again, a param to the action) and gets a free slot position.
    /// </remarks>
    [Group("Game.Zone")]
    class GetZoneObjectSlotPosition : GoapAtomAction
    {
        public NamedString zoneType { get; set; }

        public NamedInt zoneId { get; set; }

        public NamedString objectName { get; set; }


        [EditorHint("Selection")]
        public NamedIntVector2 result { get; set; }


        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            // The zone with the given id must exist, which the assertion checks.
            var zone = ZoneManager.GetZoneWithId(zoneType.Value, zoneId.Value);
            Assertion.AssertNotNull(zone);

            var objects = zone.GetObjects(objectName.Value);
            if (null == objects || objects.Count() == 0)
            {
                return GoapResult.FAILED;
            }

            // The first slot, in object order, that this agent does not occupy becomes the result.
            foreach (var o in objects)
            {
                var slots = o.Slots;
                foreach (var slot in slots)
                {
                    if (!slot.IsOccupiedBy(agent.gameObject))
                    {
                        result.Value = slot.Position;
                        return GoapResult.SUCCESS;
                    }
                }
            }

            // Reaching this line leaves result unchanged.
            return GoapResult.FAILED;
        }
    }
}
