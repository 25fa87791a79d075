/*
 * Queues the "Idle" clip in Unity's Start, which needs Init to have loaded the animation first.
 */
namespace Game
{
	using Common;
	using UnityEngine;

	internal class FanTileItemView : AnimatedObjectTileItemView
	{
		public FanTileItemView() : base()
		{
		}

		public override void Awake()
		{
			base.Awake ();
		}

		private void Start()
		{
			this.PlayAnimation ("Idle", null);
		}
	}
}
