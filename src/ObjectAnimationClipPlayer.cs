/*
 * Plays one clip on an object view with a state machine. Begin resets the frame index, Change
 * shows the next sprite, and Wait holds it for TimePerFrame on the WorldTimeline. HasMore then
 * loops back to Change, restarts at Begin for a looping clip, or enters Done, which calls
 * onFinish. The owner calls Update each frame and uses IsDone to learn when Done is current. A
 * looping clip never reaches Done.
 */
namespace Game
{
	using System;
	using Common;

	using Fsm = Common.Fsm.Fsm;
	using FsmState = Common.Fsm.FsmState;
	using FsmDelegateAction = Common.Fsm.FsmDelegateAction;
	using TimedWaitAction = Common.Fsm.Action.TimedWaitAction;

	internal class ObjectAnimationClipPlayer
	{
		private readonly ObjectTileItemView view;
		private ObjectAnimationClipData clip;
		private Action onFinish;
		private Fsm fsm = new Fsm ("ObjectAnimationClipPlayer");

		private const string BEGIN = "Begin";
		private const string FINISHED = "Finished";
		private const string YES = "Yes";
		private const string NO = "No";
		private const string RESTART = "Restart";

		private int frameIndex;
		/// <summary>
		/// The Done state is kept so IsDone can compare it with the current state.
		/// </summary>
		private FsmState done;

		public ObjectAnimationClipPlayer (ObjectTileItemView view)
		{
			this.view = view;
			PrepareFsm ();
		}

		public void Play (ObjectAnimationClipData clip, Action onFinish)
		{
			this.clip = clip;
			this.onFinish = onFinish;
			// clip and onFinish are set before Start because the state actions read them.
			fsm.Start (BEGIN);
		}

		private void PrepareFsm ()
		{
			FsmState begin = fsm.AddState (BEGIN);
			FsmState changeSprite = fsm.AddState ("Change");
			FsmState wait = fsm.AddState ("Wait");
			FsmState hasMore = fsm.AddState ("HasMore");
			done = fsm.AddState ("Done");

			begin.AddAction (new FsmDelegateAction (begin, (FsmState owner) => {
				// The index starts at -1 so the first Change increments it to 0.
				frameIndex = -1;
				Assertion.Assert (clip.SpriteCount > 0);
				owner.SendEvent (FINISHED);
			}));
			changeSprite.AddAction (new FsmDelegateAction (changeSprite, (FsmState owner) => {
				frameIndex++;
				view.SetSprite (clip.GetSpriteAt (frameIndex));
				owner.SendEvent (FINISHED);
			}));
			TimedWaitAction timedWait = new TimedWaitAction (wait, "WorldTimeline", FINISHED);
			// This action is added before timedWait so the wait is set to the current clip's frame
			// time each time Wait is entered.
			wait.AddAction (new FsmDelegateAction (wait, (FsmState owner) => {
				timedWait.Init(this.clip.TimePerFrame);
			}));
			wait.AddAction (timedWait);
			hasMore.AddAction (new FsmDelegateAction (hasMore, (FsmState owner) => {
				// For example, with 3 sprites, frameIndex 2 gives 3 < 3, which is false, so the
				// clip restarts if looping and finishes if not.
				if (this.frameIndex + 1 < this.clip.SpriteCount) {
					owner.SendEvent (YES);
				} else {
					if (this.clip.Looping) {
						owner.SendEvent(RESTART);
					} else {
						owner.SendEvent(NO);
					}
				}
			}));
			done.AddAction (new FsmDelegateAction (done, (FsmState owner) => {
				if (this.onFinish != null) {
					this.onFinish ();
				}
			}));

			begin.AddTransition (FINISHED, changeSprite);
			changeSprite.AddTransition (FINISHED, wait);
			wait.AddTransition (FINISHED, hasMore);
			hasMore.AddTransition (YES, changeSprite);
			hasMore.AddTransition (NO, done);
			hasMore.AddTransition (RESTART, begin);
		}

		public void Update()
		{
			fsm.Update ();
		}

		public bool IsDone()
		{
			return fsm.GetCurrentState () == done;
		}
	}
}
