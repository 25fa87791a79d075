/*
 * Planner action that stores the position answered by the spawn-position query in its named vector
 * output and always succeeds.
 */
using Common.Query;
using Common;

using GoapBrain;

namespace Game
{

	[Group("Game.Student")]
	internal class GetStudentSpawnPosition : GoapAtomAction
	{
		[EditorHint("Selection")]
		public NamedVector3 result { get; set; }

		public override GoapResult Start(GoapAgent agent)
		{
			result.Value = QuerySystem.Query<UnityEngine.Vector3>("GetCharacterSpawnPosition");
			return GoapResult.SUCCESS;
		}
	}

}
