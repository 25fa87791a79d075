/*
 * Runs a food delivery vehicle on a daily cycle driven by a state machine. It idles at
 * startingPosition until the hour signal matches deliveryTime and a usable kitchen still needs
 * crates. It then pauses one second and drives to the middle of the first delivery zone. While
 * parked it dispatches one carry task per stock unit and waits a game-time duration. It leaves
 * early if the stock is used up through GET_FOOD_DELIVERY_STOCK, then drives to leavePosition and
 * returns to idle. The stock-count query it registers uses the same computation that sets the
 * trip's stock.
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
	class FoodDelivery : AcademiaComponent {
		private static readonly IntGameVariable STOCK_PER_FOOD_CRATE = new IntGameVariable("StockPerFoodCrate");
		private static readonly FloatGameVariable FOOD_DELIVERY_DURATION = new FloatGameVariable("FoodDeliveryDuration");
		private const string WAIT_DELIVERY_TIME = "WaitDeliveryTime";
		private const string START_DELIVERY = "StartDelivery";
		private const string FINISHED = "Finished";

		#region inspector
		[SerializeField]
		private Transform startingPosition;
		[SerializeField]
		private Transform leavePosition;
		[SerializeField]
		private Transform deliveryTarget;
		[SerializeField]
		private int deliveryTime = 7;
		/// <summary>
		/// Units to hand out on the current trip: set from ResolveStockCount when a delivery starts
		/// and decremented on each GET_FOOD_DELIVERY_STOCK signal.
		/// </summary>
		[Tooltip("Serialized only for debugging purposes.")]
		[SerializeField]
		private int stock = 20;
		[SerializeField]
		private AnimatedStreamedSprite[] wheels;
		#endregion

		#region states
		/// <summary>
		/// Kept as fields because OnHourChanged and GetFoodDeliveryStock compare the current state
		/// against them.
		/// </summary>
		private FsmState waitDeliveryTime;
		private FsmState waitDeliveryDuration;
		#endregion

		#region data
		private Fsm fsm = new Fsm("FoodDelivery");
		private Transform selfTransform;
		/// <summary>
		/// A zero vector means not yet resolved; ResolveDeliveryZonePosition fills it on first use
		/// and then reuses it.
		/// </summary>
		private Vector3 deliveryPosition = VectorUtils.ZERO;
		private IntVector2 middle = new IntVector2();
		/// <summary>
		/// Fetched from ZoneManager on the first HasUsableKitchen call and reused after that.
		/// </summary>
		private SimpleList<Zone> kitchenZoneList;
		#endregion
		#region gameobject
		private void Awake() {
			Assertion.AssertNotNull(startingPosition);
			Assertion.AssertNotNull(leavePosition);
			Assertion.AssertNotNull(deliveryTarget);

			selfTransform = transform;
			PrepareFsm();
			GameSignals.HOUR_CHANGED.AddListener(OnHourChanged);
			GameSignals.GET_FOOD_DELIVERY_STOCK.AddListener(GetFoodDeliveryStock);
			// The resolver is removed under the same key in OnDestroy, along with both signal
			// listeners.
			QuerySystem.RegisterResolver("GetFoodDeliveryStockCount", delegate (IQueryRequest request) {
				return ResolveStockCount();
			});
		}



		private void OnDestroy() {
			GameSignals.HOUR_CHANGED.RemoveListener(OnHourChanged);
			GameSignals.GET_FOOD_DELIVERY_STOCK.RemoveListener(GetFoodDeliveryStock);
			QuerySystem.RemoveResolver("GetFoodDeliveryStockCount");
		}
		#endregion
		#region fsm
		private void PrepareFsm() {

			waitDeliveryTime = fsm.AddState(WAIT_DELIVERY_TIME);
			FsmState startDeliveryState = fsm.AddState("LittleWait");
			FsmState goToDeliveryZoneState = fsm.AddState("GoToDeliveryZone");
			waitDeliveryDuration = fsm.AddState("WaitDeliveryDuration");
			FsmState leaveState = fsm.AddState("Leave");

			#region waitDeliveryTime
			// Entering idle stops the wheels and snaps the vehicle back to its start, which also
			// resets it after it has left.
			waitDeliveryTime.AddAction(new FsmDelegateAction(waitDeliveryTime, delegate (FsmState owner) {
				StopWheels();
				selfTransform.position = startingPosition.position;
			}));
			#endregion

			#region littleWait
			// One-second pause on the UI timeline before the vehicle drives off.
			TimedWaitAction littleWait = new TimedWaitAction(startDeliveryState, "UiTimeline", FINISHED);
			littleWait.Init(1);
			startDeliveryState.AddAction(littleWait);
			#endregion
			#region goToDeliveryZone
			goToDeliveryZoneState.AddAction(new FsmDelegateAction(goToDeliveryZoneState, delegate (FsmState owner) {
				// FOOD_DELIVERED is dispatched as the vehicle starts driving, not when it arrives.
				GameSignals.FOOD_DELIVERED.Dispatch();
				PlayWheels();

				Vector3 position = ResolveDeliveryZonePosition();
				// The target keeps the start height for y and uses y * 0.1 for z, the same depth
				// rule Update applies every frame.
				gameObject.transform.SetZPosition(position.z);
				// Five-second eased move; its completion sends FINISHED, which moves the machine
				// to the parked state.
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
				// Created once and re-initialised on each entry, so the duration uses the seconds
				// per game minute queried at that moment: 30 at 0.5 seconds per minute waits 15
				// seconds.
				TimedWaitAction wait = new TimedWaitAction(waitDeliveryDuration, "WorldTimeline", FINISHED);
				waitDeliveryDuration.AddAction(new FsmDelegateAction(waitDeliveryDuration, delegate (FsmState owner) {
					StopWheels();
					float secondsPerGameMinute = QuerySystem.Query<float>("GetSecondsPerGameMinute");
					wait.Init(FOOD_DELIVERY_DURATION.Value * secondsPerGameMinute);

					// One carry task per stock unit, all for the same target tile: a stock of 3
					// dispatches three tasks.
					for(int i=0; i<stock; i++) {
						AddCarryFoodDeliveryTask();
					}
				}));

				// Added after the delegate action that sets its duration.
				waitDeliveryDuration.AddAction(wait);
			}
			#endregion

			#region leave
			// Nine-second eased move to the leave point; its completion returns the machine to
			// idle.
			leaveState.AddAction(new FsmDelegateAction(leaveState, delegate (FsmState owner) {
				PlayWheels();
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
			waitDeliveryTime.AddTransition(START_DELIVERY, startDeliveryState);
			startDeliveryState.AddTransition(FINISHED, goToDeliveryZoneState);
			goToDeliveryZoneState.AddTransition(FINISHED, waitDeliveryDuration);
			waitDeliveryDuration.AddTransition(FINISHED, leaveState);
			leaveState.AddTransition(FINISHED, waitDeliveryTime);
			#endregion
			fsm.Start(WAIT_DELIVERY_TIME);
		}

		#endregion

		private int ResolveStockCount() {
			if(!HasUsableKitchen()) {
				return 0;
			}
			int schoolPopulation = QuerySystem.Query<int>("GetSchoolPopulation");
			// Two units per pupil, rounded up to whole crates: 45 pupils with 20 units per crate
			// gives ceil(90/20) = 5.
			int neededStock = Mathf.CeilToInt((schoolPopulation * 2) / (float)STOCK_PER_FOOD_CRATE.Value);
			// At least one crate is needed, even with no pupils.
			neededStock = neededStock <= 0 ? 1 : neededStock;
			int itemCount = ObjectCountManager.GetObjectCount("FoodCrate");
			// Crates already present count against the need, and the result is floored at zero:
			// needing 5 with 7 on hand gives 0.
			int result = neededStock - itemCount; 
			return Mathf.Max(result, 0);
		}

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

		private void AddCarryFoodDeliveryTask() {
			Tile tile = TileUtils.ResolveTile(deliveryTarget.position);
			// With no tile under the target, no task is sent for this unit.
			if(tile == null) {
				return;
			}
			Signal signal = GameSignals.ADD_CARRY_FOOD_DELIVERY_TASK;
			// The shared signal object is reused, so its parameters are cleared before each
			// dispatch.
			signal.ClearParameters();
			signal.AddParameter("Tile", tile);
			signal.Dispatch();
		}

		private void Update() {
			fsm.Update();
			// Keeps z at one tenth of y every frame.
			transform.SetZPosition(transform.position.y * 0.1f);
		}

		private void OnHourChanged(ISignalParameters parameters) {
			FsmState state = fsm.GetCurrentState();
			// Hour changes are ignored unless the vehicle is idle, so a trip in progress is never
			// restarted.
			if(state == waitDeliveryTime) {
				int hour = (int)parameters.GetParameter("Hour");

				if(hour == deliveryTime) {
					if(!HasUsableKitchen()) {
						return;
					}

					// The trip only starts when the computed need is above zero.
					stock = ResolveStockCount();
					
					if(stock > 0) {
						fsm.SendEvent(START_DELIVERY);
					}					
				}
			}
		}

		private bool HasUsableKitchen() {
			if(kitchenZoneList == null) {
				kitchenZoneList = ZoneManager.GetZonesOfType(ZoneType.KITCHEN.Id);
			}

			// A null or empty kitchen list means no usable kitchen.
			if(kitchenZoneList == null || kitchenZoneList.Count <= 0) {
				return false;
			}

			// One usable kitchen is enough.
			for(int i=0; i<kitchenZoneList.Count; i++) {
				if(kitchenZoneList[i].IsUsable) {
					return true;
				}
			}
			return false;
		}

		private Vector3 ResolveDeliveryZonePosition() {
			// Computed once: x from the middle tile of the first delivery zone, y from the start
			// point, and z as y * 0.1.
			if(VectorUtils.Equals(deliveryPosition, VectorUtils.ZERO)) {
				SimpleList<Zone> zoneList = ZoneManager.GetZonesOfType("DeliveryZone");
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

		private void GetFoodDeliveryStock(ISignalParameters parameters) {
			stock--;

			// When the stock reaches zero while parked, the vehicle leaves without waiting out the
			// timer; signals in other states only lower the count.
			if(stock <= 0 && fsm.GetCurrentState() == waitDeliveryDuration) {
				fsm.SendEvent(FINISHED);
			}
		}
	}
}
