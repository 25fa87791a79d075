/*
 * Returns true at once when the in-school flag is set. Otherwise it sets or clears the flag
 * according to whether a tile exists under the agent, then returns the updated flag.
 */
using Common;
using GoapBrain;
using UnityEngine;

namespace Game
{
	[Group("Game.Schedule")]
	internal class IsInSchool : ComponentConditionResolver<Schedule>
	{
		/// <inheritdoc/>
		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);

			if (CachedComponent.IsInSchool)
			{
				return true;
			}
			else
			{
				Tile tile = TileUtils.ResolveTile(agent.transform.position);
				if (tile == null)
				{
					CachedComponent.UnmarkAsInSchool();
				}
				else
				{
					CachedComponent.MarkAsInSchool();
				}
				return CachedComponent.IsInSchool;
			}
		}
	}
}
