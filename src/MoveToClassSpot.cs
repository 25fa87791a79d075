/*
 * Path-following action that walks a student from its current tile to the tile of its assigned
 * class spot. When the path finishes, it turns the character to face the item on that tile's
 * Objects layer, if there is one. It fails at once when the student has no slot, and it stays
 * running while the path is walked.
 */
using GoapBrain;

using Common;

namespace Game
{

	[Group("Game.Student")]
	internal class MoveToClassSpot : PathMoverAction
	{
		private Student student;
		private Tile classSpotTile;

		public override GoapResult Start(GoapAgent agent)
		{
			base.Start (agent);

			if(!Initialized)
			{
				Init(CachedComponent.Reachability);
			}

			if(student == null)
			{
				student = agent.GetComponent<Student>();
			}

			if(!student.HasSlot)
			{
				return GoapResult.FAILED;
			}

			Tile currentTile = TileUtils.ResolveTile(CachedComponent.WorldPosition);
			classSpotTile = TileUtils.ResolveTile(student.StudentSlotPosition);

			SetPath(currentTile, classSpotTile);
			Begin();

			return GoapResult.RUNNING;
		}

		protected override void OnFinish()
		{
			base.OnFinish();

			// Orient to class spot
			TileItem tileItem = classSpotTile.GetItem("Objects");
			if(tileItem != null)
			{
				CachedComponent.Orientation = tileItem.Orientation;
			}
		}
	}

}
