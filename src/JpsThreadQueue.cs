/*
 * Hands out JumpPointSearchResolution objects from a pool for A* requests and takes them back on
 * recycle; any other resolution type goes to the base recycle.
 */
using Common.Utils;
using JalnoRix.AStar;

namespace Game {
	public class JpsThreadQueue : AStarThreadQueue<Tile> {
		private Pool<JumpPointSearchResolution> jpePool = new Pool<JumpPointSearchResolution>();

		protected override AStarResolution<Tile> RequestForDestination() {
			return this.jpePool.Request();
		}

		public override void Recycle(AStarResolution<Tile> resolution) {
			if(resolution is JumpPointSearchResolution) {
				this.jpePool.Recycle(resolution as JumpPointSearchResolution);
				return;
			}

			base.Recycle(resolution);
		}
	}
}
