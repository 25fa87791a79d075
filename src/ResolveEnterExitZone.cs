using Common;
using GoapBrain;
using Common.Query;
using Random = UnityEngine.Random;

namespace Game
{
    /// <summary>
    /// This action resolves a random position inside "enter-exit" zone, which is where
    /// a character begins to satisfy his needs and then goes away and performs any other
    /// activities. This action just returns the position as a result.
    /// </summary>
    [Group("Game.Zone")]
	class ResolveEnterExitZone : GoapAtomAction
	{
        [EditorHint("Selection")]
        public NamedVector3 positionResult { get; set; }

        public override GoapResult Start(GoapAgent agent)
		{
            base.Start(agent);

            // Uses the first zone of the "EnterExitZone" type.
            var request = QuerySystem.Start("GetFirstZone");
            request.AddParameter("ZoneType", "EnterExitZone");
            var zone = QuerySystem.Complete<Zone>(request);

            if (zone == null) return GoapResult.FAILED;

            var tile = TileUtils.ResolveTile(zone.GetRandomPosition());
            positionResult.Value = tile.Cell.BottomCenterWorldPosition;

            return GoapResult.SUCCESS;
        }
	}
}
