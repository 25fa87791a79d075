/*
 * Turns an open request into a full door cycle run by a state machine. From Closed it plays the
 * Open clip, waits one second on the WorldTimeline in Opened, plays the Close clip and returns to
 * Closed. An Open event received while Opened goes back into Opened instead of replaying the open
 * clip. Update advances the inherited clip queue and then the state machine.
 */
namespace Game
{
	using Common;
	using UnityEngine;
	using System;

	using Fsm = Common.Fsm.Fsm;
	using TimedWaitAction = Common.Fsm.Action.TimedWaitAction;
	using FsmDelegateAction = Common.Fsm.FsmDelegateAction;
	using FsmState = Common.Fsm.FsmState;

	internal class DoorTileItemView : AnimatedObjectTileItemView
	{
		private Fsm fsm;
		private const string CLOSED = "Closed";
		private const string OPEN = "Open";
		private const string FINISHED = "Finished";
		public const string OPEN_CLIP = "Open";
		private const string CLOSE_CLIP = "Close";

		public DoorTileItemView() : base()
		{
		}

		public override void Awake()
		{
			base.Awake ();
			PrepareFsm ();
		}

		private void PrepareFsm()
		{
			fsm = new Fsm (this.gameObject.name + ".DoorTileItemView");
			FsmState closed = fsm.AddState (CLOSED);
			FsmState open = fsm.AddState ("OpenAnimation");
			FsmState opened = fsm.AddState ("Opened");
			FsmState close = fsm.AddState ("CloseAnimation");

			// FINISHED is sent right after the clip is queued, so the state machine moves on
			// without waiting for the clip to end.
			open.AddAction (new FsmDelegateAction (open, (FsmState owner) => {
				// base.PlayAnimation is used because this class's own override only sends state
				// machine events.
				base.PlayAnimation (OPEN_CLIP, null);
				owner.SendEvent (FINISHED);
			}));
			TimedWaitAction opendWait = new TimedWaitAction (opened, "WorldTimeline", FINISHED);
			opendWait.Init (1.0f);
			opened.AddAction (opendWait);
			close.AddAction (new FsmDelegateAction (close, (FsmState owner) => {
				base.PlayAnimation (CLOSE_CLIP, null);
				owner.SendEvent (FINISHED);
			}));

			closed.AddTransition (OPEN, open);
			open.AddTransition (FINISHED, opened);
			// Only Closed and Opened handle OPEN, so a request made while the door is opening or
			// closing has no transition.
			opened.AddTransition (OPEN, opened);
			opened.AddTransition (FINISHED, close);
			close.AddTransition (FINISHED, closed);

			fsm.Start (CLOSED);
		}

		public override void PlayAnimation (string clip, Action onFinish)
		{
			// Any clip other than "Open" is ignored, and onFinish is never called.
			if (OPEN_CLIP.Equals (clip)) {
				fsm.SendEvent (OPEN);
			}
		}

		public override void Update ()
		{
			base.Update ();
			fsm.Update ();
		}
	}
}
