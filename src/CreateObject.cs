/*
 * GOAP action that places the object named by objectId on the tile under the agent, facing down.
 * If that tile already holds something on the object's tile layer, nothing is added.
 */
using System.Linq;
using UnityEngine;

using Common;


namespace Game
{
	[Common.Group("Game.Object")]
	public class CreateObject : GoapBrain.GoapAtomAction
	{
		public CreateObject()
		{
		}

		public NamedString objectId{ get; set; }

		public override GoapBrain.GoapResult Start(GoapBrain.GoapAgent agent)
		{
			base.Start(agent);

			Assertion.AssertNotEmpty(objectId.Value);

			TileItemStaticData staticData = TileUtils.ResolveStaticData(objectId.Value);
			// Objects whose static data is flagged as a worker task fail this assertion.
			Assertion.Assert(!staticData.WorkerTask);

			TileGrid grid = TileUtils.ResolveTileGrid();
			Tile tile = grid.ResolveTileAtWorld(agent.transform.position);
			// An occupied layer still returns SUCCESS, so the plan goes on whether or not a new
			// object was placed.
			if(tile.Contains(staticData.TileLayer)){
				return GoapBrain.GoapResult.SUCCESS;
			}
			ObjectsManager.AddObject(objectId.Value, tile.Position, ObjectOrientation.DOWN);
			return GoapBrain.GoapResult.SUCCESS;
		}
	}
}
