/*
 * Shows an icon bubble for showDuration seconds on the "WorldTimeline" timer and then hides it.
 * The update manager drives the countdown through ExecuteUpdate. Show does nothing while a bubble
 * is up, whereas ForceShow replaces the bubble. Sprites come from StreamingTexturePool and are
 * cached per id.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace Game {
	public class ThoughtBubbleHandler : AcademiaComponent {
		[SerializeField]
		private GameObject rootView;

		[SerializeField]
		private SpriteRenderer thoughtIcon;

		private bool showing;

		private CountdownTimer showTimer;

		[SerializeField]
		private float showDuration = 5f;
		
		private Dictionary<string, Sprite> spriteMap = new Dictionary<string, Sprite>();
		
		private void Awake() {
			Assertion.AssertNotNull(rootView);
			Assertion.AssertNotNull(thoughtIcon);
			Hide();
			ThoughtBubbleUpdateManager.Instance.Add(this);
		}

		private void OnDestroy() {
			ThoughtBubbleUpdateManager.Instance.Remove(this);
		}
		
		public override void ResetStates() {
			base.ResetStates();
			Hide();
			showTimer.Reset();
		}

		private void Start() {
			showTimer = new CountdownTimer(1, "WorldTimeline");
		}

		public void Show(string iconSpriteId) {
			if(showing) {
				return;
			}
			ForceShow(iconSpriteId);
		}

		public void ForceShow(string iconSpriteId) {
			// showTimer exists only after Start, and a zero time scale counts as paused, so
			// requests made before Start or while paused are dropped.
			if(showTimer == null || showTimer.TimeReference.TimeScale.IsZero()) {
				return;
			}
			thoughtIcon.sprite = ResolveSprite(iconSpriteId);
			rootView.Activate();
			showing = true;
			showTimer.Reset(showDuration);
		}

		public void Hide() {
			rootView.Deactivate();
			showing = false;
		}
		
		private Sprite ResolveSprite(string iconSpriteId) {
			// A null sprite for an unmapped id is also stored, but Find returns null for it, so
			// that id is requested again on each show.
			var result = spriteMap.Find(iconSpriteId);
			if(result == null) {
				result = StreamingTexturePool.RequestSprite(iconSpriteId);
				spriteMap[iconSpriteId] = result;
			}
			return result;
		}

		public void ExecuteUpdate() {
			if(!showing) {
				return;
			}
			showTimer.Update();
			if(showTimer.HasElapsed()) {
				Hide();
			}
		}
	}
}
