/*
 * Starts walking from the tile under the character to the tile at targetTilePos, failing at once
 * when either lies off the grid, and otherwise returns RUNNING.
 */
using Common;
using GoapBrain;

namespace Game
{
	/// <summary>
	/// Walks the character to the tile targetTilePos, which an earlier action gives.
	/// </summary>
	[Group("Game.Character")]
	public class MoveToTile : PathMoverAction
	{
		public NamedIntVector2 targetTilePos { get; set; }

		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);

			// Only the first Start initialises, using the character's reachability.
			if (!Initialized)
			{
				Init(CachedComponent.Reachability);
			}

			TileGrid grid = TileUtils.ResolveTileGrid();
			Tile currentTile = grid.ResolveTileAtWorld(CachedComponent.WorldPosition);
			Tile targetTile = grid.GetTile(targetTilePos.Value);
			if (currentTile == null || targetTile == null)
			{
				return GoapResult.FAILED;
			}

			// The path is set before Begin is called.
			SetPath(currentTile, targetTile);
			Begin();

			return GoapResult.RUNNING;
		}
	}
}
