/*
 * Planner condition that is true only when the student stands on its assigned class spot. Its tile
 * cell must equal the spot, and its world x and y must equal, within tolerance, the bottom-centre
 * point of the spot's cell.
 */
using System;

using Common;
using GoapBrain;

namespace Game
{

	[Group("Game.Student")]
	internal class IsInClassSpot : ComponentConditionResolver<Student>
	{
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);

			Student student = CachedComponent;	
			// Each check exits false on its first mismatch: no spot assigned, no tile under the
			// character, a different cell in x or y, or an offset from the spot's bottom-centre
			// point.
			if(student.StudentSlotPosition == null)
			{
				return false;
			}

			UnityEngine.Vector3 worldPosition = student.Character.WorldPosition;

			Tile currentTile = TileUtils.ResolveTile(worldPosition);
			if(currentTile == null)
			{
				return false;
			}

			Common.Math.IntVector2 classSpot = student.StudentSlotPosition;

			if(currentTile.Cell.x != classSpot.x)
			{
				return false;
			}

			if(currentTile.Cell.y != classSpot.y)
			{
				return false;
			}

			// Just to make sure we're not confusing tiles
			Tile classSpotTile = TileUtils.ResolveTile(classSpot);
			UnityEngine.Vector3 classSpotPosition = classSpotTile.Cell.BottomCenterWorldPosition;
			if(!Comparison.TolerantEquals(worldPosition.x, classSpotPosition.x))
			{
				return false;
			}

			if(!Comparison.TolerantEquals(worldPosition.y, classSpotPosition.y))
			{
				return false;
			}

			return true;
		}
	}

}
