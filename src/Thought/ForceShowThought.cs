/*
 * A GOAP action that forces the agent's thought bubble to show the sprite named by spriteId and
 * then succeeds at once.
 */
using Common;
using GoapBrain;

namespace Game.Thought {
	[Group("Game.Thought")]
	public class ForceShowThought : ComponentAction<ThoughtBubbleHandler> {
		public NamedString spriteId { get; set; }
		public override GoapResult Start(GoapAgent agent) {
			base.Start(agent);
			CachedComponent.ForceShow(spriteId.Value);
			return GoapResult.SUCCESS;
		}
	}
}
