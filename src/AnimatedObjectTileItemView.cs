/*
 * Plays sprite animations on an object tile view. Init picks the animation set whose orientation
 * matches the tile item's orientation, then queues the auto-play clip if one is set. Each
 * PlayAnimation call builds a new clip player and adds it to a queue. Update advances only the
 * player at the front of the queue and removes it once it reports done, so clips requested in a
 * row run one after another.
 */
namespace Game
{
	using System;
	using Common;
	using UnityEngine;
	using System.Collections.Generic;

	internal class AnimatedObjectTileItemView : ObjectTileItemView
	{
		[SerializeField]
		private ObjectAnimationData[] animations;
		[SerializeField]
		private string autoPlayClip;

		private ObjectAnimationData loadedAnimation;
		private Queue<ObjectAnimationClipPlayer> playerQueue = new Queue<ObjectAnimationClipPlayer>();

		public ObjectAnimationData LoadedAnimation
		{
			get {
				return loadedAnimation;
			}
		}

		private void LoadAnimation (TileItem tileItem)
		{
			// loadedAnimation stays null when no entry's Orientation string equals the
			// orientation's TextId, and PlayAnimation then fails its assertion.
			loadedAnimation = FindAnimationData (tileItem.Orientation);
			if (loadedAnimation != null) {
				loadedAnimation.Load ();
			}
		}

		private ObjectAnimationData FindAnimationData (ObjectOrientation orientation)
		{
			for (int i = 0; i < animations.Length; i++) {
				if (animations [i].Orientation.Equals (orientation.TextId)) {
					return animations [i];
				}
			}
			return null;
		}

		public override void Init (TileItem tileItem, string tileLayer)
		{
			base.Init (tileItem, tileLayer);
			LoadAnimation (tileItem);
			if(!string.IsNullOrEmpty(autoPlayClip)) {
				PlayAnimation (autoPlayClip, null);
			}
		}

		public override void PlayAnimation (string clip, Action onFinish)
		{
			Assertion.AssertNotNull (loadedAnimation);
			ObjectAnimationClipData animation = loadedAnimation.FindClip (clip);
			Assertion.AssertNotNull (animation);
			ObjectAnimationClipPlayer player = new ObjectAnimationClipPlayer (this);
			player.Play (animation, onFinish);
			// Later players wait behind this one, so a looping clip at the front never reports
			// done and keeps every later clip from running.
			playerQueue.Enqueue (player);
		}

		public virtual void Update()
		{
			if (playerQueue.Count > 0) {
				ObjectAnimationClipPlayer player = playerQueue.Peek ();
				player.Update ();
				if (player.IsDone ()) {
					playerQueue.Dequeue ();
				}
			}
		}
	}
}
