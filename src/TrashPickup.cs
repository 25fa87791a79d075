/*
 * Runs a garbage truck on a daily cycle driven by a state machine, like the food delivery vehicle
 * but without stock. It idles at startingPosition until the hour signal equals pickupTime, then
 * drives to the middle of the first garbage zone. There it dispatches START_TRASH_COLLECTION for
 * the tile under deliveryTarget and waits a duration in game minutes. Finally it drives to
 * leavePosition and returns to idle.
 */
using System;
using Common;
using Common.Fsm;
using Common.Fsm.Action;
using Common.Math;
using Common.Query;
using Common.Signal;
using Common.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
	class TrashPickup : AcademiaComponent {
		private static readonly FloatGameVariable TRASH_PICKUP_DURATION = new FloatGameVariable("TrashPickupDuration");
		private const string WAIT_PICKUP_TIME = "WaitPickupTime";
		private const string START_PICKUP = "StartPickup";
		private const string FINISHED = "Finished";

		#region inspector
		[SerializeField]
		private Transform startingPosition;
		[SerializeField]
		private Transform leavePosition;
		[SerializeField]
		private Transform deliveryTarget;
		[SerializeField]
		private int pickupTime = 16;
		[SerializeField]
		private AnimatedStreamedSprite[] wheels;
		#endregion

		#region states
		/// <summary>
		/// Kept as fields; OnHourChanged checks the current state against waitPickupTime.
		/// </summary>
		private FsmState waitPickupTime;
		private FsmState waitPickupDuration;
		#endregion

		#region data
		private Fsm fsm = new Fsm("TrashPickup");
		private Transform selfTransform;
		/// <summary>
		/// A zero vector marks the position as unresolved; the first use computes it and later uses
		/// reuse it.
		/// </summary>
		private Vector3 deliveryPosition = VectorUtils.ZERO;
		private IntVector2 middle = new IntVector2();
		#endregion
		#region gameobject
		private void Awake() {
			Assertion.AssertNotNull(startingPosition);
			Assertion.AssertNotNull(leavePosition);
			Assertion.AssertNotNull(deliveryTarget);

			selfTransform = transform;
			PrepareFsm();
			GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);
		}

		/// <summary>
		/// Removes the hour listener added in Awake.
		/// </summary>
		private void OnDestroy() {
			GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
		}

		private void Update() {
			fsm.Update();
			// Keeps z at one tenth of y every frame, the same rule used for the resolved target
			// position.
			selfTransform.SetZPosition(selfTransform.position.y * 0.1f);
		}

		private void OnHourChanged(ISignalParameters parameters) {
			FsmState state = fsm.GetCurrentState();
			// Only an idle truck reacts, and only on the exact pickup hour.
			if(state == waitPickupTime) {
				int hour = (int)parameters.GetParameter("Hour");
				if(hour == pickupTime) {
					fsm.SendEvent(START_PICKUP);
				}
			}
		}
		#endregion
		#region fsm
		private void PrepareFsm() {
			waitPickupTime = fsm.AddState(WAIT_PICKUP_TIME);
			FsmState goToDeliveryZoneState = fsm.AddState("GoToDeliveryZone");
			waitPickupDuration = fsm.AddState("WaitDeliveryDuration");
			FsmState leaveState = fsm.AddState("Leave");

			#region waitDeliveryTime
			// Entering idle parks the truck at its start with the wheels stopped.
			waitPickupTime.AddAction(new FsmDelegateAction(waitPickupTime, delegate (FsmState owner) {
				StopWheels();
				selfTransform.position = startingPosition.position;
			}));
			#endregion

			#region goToDeliveryZone
			// Five-second eased move to the garbage zone; its completion sends FINISHED and moves
			// the machine to the parked state.
			goToDeliveryZoneState.AddAction(new FsmDelegateAction(goToDeliveryZoneState, delegate (FsmState owner) {
				PlayWheels();

				Vector3 position = ResolveDeliveryZonePosition();
				gameObject.transform.SetZPosition(position.z);
				LeanTween.
					move(gameObject, position, 5).
					setEase(LeanTweenType.easeOutQuad).
					setUseManualTime(true).
					setOnComplete(delegate {
						owner.SendEvent(FINISHED);
					});
			}));
			#endregion

			#region deliveryDuration
			{
				// Created once and re-initialised on each entry with TrashPickupDuration game
				// minutes times the current seconds per game minute: 20 at 0.5 seconds per minute
				// gives 10 seconds.
				TimedWaitAction wait = new TimedWaitAction(waitPickupDuration, "WorldTimeline", FINISHED);
				waitPickupDuration.AddAction(new FsmDelegateAction(waitPickupDuration, delegate (FsmState owner) {
					StopWheels();
					float secondsPerGameMinute = QuerySystem.Query<float>("GetSecondsPerGameMinute");
					wait.Init(TRASH_PICKUP_DURATION.Value * secondsPerGameMinute);
					// Collection starts as soon as the truck stops, in the same action that sets
					// the timer.
					StartTrashCollection();
				}));

				// Only the timer ends the stop, by sending FINISHED.
				waitPickupDuration.AddAction(wait);
			}
			#endregion

			#region leave
			leaveState.AddAction(new FsmDelegateAction(leaveState, delegate (FsmState owner) {
				PlayWheels();
				// Nine-second eased move to the leave point; its completion returns the truck to
				// idle, which snaps it back to the start.
				LeanTween.
					move(gameObject, leavePosition.position, 9).
					setEase(LeanTweenType.easeInQuad).
					setUseManualTime(true).
					setOnComplete(delegate {
						owner.SendEvent(FINISHED);
					});
			}));
			#endregion

			#region transitions
			waitPickupTime.AddTransition(START_PICKUP, goToDeliveryZoneState);
			goToDeliveryZoneState.AddTransition(FINISHED, waitPickupDuration);
			waitPickupDuration.AddTransition(FINISHED, leaveState);
			leaveState.AddTransition(FINISHED, waitPickupTime);
			#endregion
			fsm.Start(WAIT_PICKUP_TIME);
		}

		private void StartTrashCollection() {
			// The target tile must exist, and the shared signal's parameters are cleared before
			// the tile is attached.
			Tile tile = TileUtils.ResolveTile(deliveryTarget.position);
			Assertion.AssertNotNull(tile);			
			Signal signal = GameSignals.START_TRASH_COLLECTION;
			signal.ClearParameters();
			signal.AddParameter("Tile", tile);
			signal.Dispatch();
		}
		#endregion
		private void PlayWheels() {
			for(int i=0; i<wheels.Length; i++) {
				wheels[i].Play();
			}
		}

		private void StopWheels() {
			for(int i=0; i<wheels.Length; i++) {
				wheels[i].Stop();
			}
		}

		private Vector3 ResolveDeliveryZonePosition() {
			// Computed once: x from the middle tile of the first garbage zone, y from the start
			// point, and z as y * 0.1.
			if(VectorUtils.Equals(deliveryPosition, VectorUtils.ZERO)) {
				SimpleList<Zone> zoneList = ZoneManager.GetZonesOfType("GarbageZone");
				Assertion.Assert(zoneList != null && zoneList.Count > 0);

				Zone zone = zoneList[0];
				zone.ResolveMiddle(middle);

				Tile tile = TileUtils.ResolveTile(middle);
				deliveryPosition.x = tile.Cell.CenterWorldPosition.x;
				deliveryPosition.y = startingPosition.position.y;
				deliveryPosition.z = deliveryPosition.y * 0.1f;
			}
			return deliveryPosition;
		}
	}
}
