/*
 * Keeps the set of registered schedules and runs a daily state machine driven by hour-change
 * signals. From hour 18 it starts a coroutine that waits until no active in-school character can
 * still reach the exit by CanGoHome. It then moves to a next-day transition, or is forced there
 * once the EndDayHour variable is reached. After that it waits for an hour from 7 to 17 before
 * watching again. On a day change, in-school characters are put to sleep and replan.
 */
using Common;
using Common.Fsm;
using Common.Signal;
using Common.Systems;
using Common.Utils;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game
{
	public class ScheduleManager : SignalHandlerAcademiaComponent
	{
		#region Singleton

		private static ScheduleManager INSTANCE = null;

		/// <summary>
		/// Created lazily on first access on a new persistent GameObject, so the first Schedule to
		/// register creates it.
		/// </summary>
		public static ScheduleManager Instance
		{
			get
			{
				if (INSTANCE == null)
				{
					GameObject go = new GameObject("ScheduleManager");
					go.AddComponent<DontDestroyOnLoadComponent>();
					INSTANCE = go.AddComponent<ScheduleManager>();
				}
				return INSTANCE;
			}
		}

		#endregion

		private HashSet<Schedule> schedules = new HashSet<Schedule>();
		private Fsm fsm = new Fsm("ScheduleManager");

		[SerializeField] private string currentState;

		private FsmState waitCheckHomeHour;
		private FsmState waitEverybodyHome;
		private FsmState waitResetHour;
		private const string WAIT_CHECK_HOME_HOUR = "WaitCheckHomeHour";
		private const string FINISHED = "Finished";
		private const string FORCE_END_DAY = "ForceEndDay";
		private const string EVERYBODY_HOME = "EverybodyHome";

		/// <summary>
		/// Hours 7 through 17 release WaitResetHour; hour 18 onward releases WaitCheckHomeHour.
		/// </summary>
		private const int RESET_HOME_CHECK_HOUR = 7;
		private const int CHECK_EVERYBODY_HOME_HOUR = 18;

		private static readonly IntGameVariable END_DAY_HOUR = new IntGameVariable("EndDayHour");

		private SimpleList<Zone> exitZones;

		/// <inheritdoc/>
		protected override void Awake()
		{
			base.Awake();

			PrepareFsm();
			AddSignalListener(GameSignals.HOUR_CHANGED, OnHourChanged);
			AddSignalListener(GameSignals.DAY_CHANGED, OnDayChanged);
			AddSignalListener(GameSignals.CLEAR_ALL, OnClearAll);
		}

		private void PrepareFsm()
		{
			// The states form a loop: WaitCheckHomeHour, WaitEverybodyHome, NextDayTransition,
			// WaitResetHour, and back to the start. NextDayTransition dispatches its signal and
			// sends FINISHED itself, moving straight on.
			waitCheckHomeHour = fsm.AddState(WAIT_CHECK_HOME_HOUR);
			waitEverybodyHome = fsm.AddState("WaitEverybodyHome");
			var nextDayTransition = fsm.AddState("NextDayTransition");
			waitResetHour = fsm.AddState("WaitResetHour");

			waitEverybodyHome.AddAction(new FsmDelegateAction(waitEverybodyHome, owner =>
			{
				StartCoroutine(WaitEverybodyHome());
			}));

			nextDayTransition.AddAction(new FsmDelegateAction(nextDayTransition, owner =>
			{
				GameSignals.TRANSITION_TO_NEXT_DAY.Dispatch();
				owner.SendEvent(FINISHED);
			}));

			waitCheckHomeHour.AddTransition(FINISHED, waitEverybodyHome);
			waitEverybodyHome.AddTransition(EVERYBODY_HOME, nextDayTransition);
			waitEverybodyHome.AddTransition(FORCE_END_DAY, nextDayTransition);
			nextDayTransition.AddTransition(FINISHED, waitResetHour);
			waitResetHour.AddTransition(FINISHED, waitCheckHomeHour);

			fsm.Start(WAIT_CHECK_HOME_HOUR);
		}

		private void Update()
		{
			fsm.Update();

			var currentState = fsm.GetCurrentState();
			if (currentState != null)
			{
				this.currentState = currentState.GetName();
			}
		}

		public void Add(Schedule schedule) => schedules.Add(schedule);

		public void Remove(Schedule schedule) => schedules.Remove(schedule);

		private void OnHourChanged(ISignalParameters parameters)
		{
			int hour = (int)parameters.GetParameter("Hour");

			var state = fsm.GetCurrentState();

			// Each check compares against the state captured before any event is sent, so one hour
			// change sends at most one of these events. At hour 23 in WaitCheckHomeHour, only
			// FINISHED is sent, even if EndDayHour is lower.
			if (state == waitCheckHomeHour && hour >= CHECK_EVERYBODY_HOME_HOUR)
			{
				fsm.SendEvent(FINISHED);
			}

			if (state == waitEverybodyHome && hour >= END_DAY_HOUR.Value)
			{
				fsm.SendEvent(FORCE_END_DAY);
			}

			// If we are in waitResetHour, and we're within school hours (between 0700 and 1800), reset
			if (state == waitResetHour &&
				RESET_HOME_CHECK_HOUR <= hour && hour < CHECK_EVERYBODY_HOME_HOUR)
			{
				fsm.SendEvent(FINISHED);
			}
		}

		private void OnDayChanged(ISignalParameters parameters)
		{
			foreach (var schedule in schedules)
			{
				// Only schedules flagged in school are touched. Their needs are zeroed and marked
				// sleeping with a random value from 55 to 65, their body gets a random heading and
				// a zero move-speed multiplier, and they replan.
				if (schedule.IsInSchool)
				{
					var needs = schedule.GetComponent<CharacterNeeds>();
					if (needs != null)
					{
						needs.SetAllToZero();
						needs.MarkAsSleeping(UnityEngine.Random.Range(55f, 65f));
					}

					// Rotate all schoolers around

					var character = schedule.GetComponent<Character>();
					character.BodyRotation = UnityEngine.Random.Range(0, 359f);
					character.MoveSpeedMultiplier = 0f;

					var goalSelector = schedule.GetComponent<GoalSelector>();

					goalSelector.Replan();
				}
			}
		}

		private IEnumerator WaitEverybodyHome()
		{
			bool done = false;
			while (!done)
			{
				bool everyoneAtHome = true;
				// Iterates a snapshot so that schedules added or removed during a yield do not
				// disturb the loop. An empty set ends the wait without sending EVERYBODY_HOME.
				var schedulesCopy = schedules.ToArray();
				int count = schedulesCopy.Length;
				if (count == 0)
				{
					break;
				}

				for (int i = 0; i < count; ++i)
				{
					var schedule = schedulesCopy[i];

					if (!schedule.gameObject.activeSelf)
					{
						continue;
					}

					// An active in-school character for whom CanGoHome is true keeps the wait
					// going. A character not in school only costs a one-frame yield.
					if (schedule.IsInSchool)
					{
						if (CanGoHome(schedule.gameObject))
						{
							everyoneAtHome = false;
							break;
						}
					}
					else
					{
						yield return null;
					}
				}

				if (everyoneAtHome)
				{
					// If schedules were registered during this pass, the pass is repeated before
					// anyone is counted home.
					if (schedules.Count > count)
					{
						continue;
					}

					done = true;

					// Sent only while the machine is still waiting, since FORCE_END_DAY may
					// already have moved it on.
					if (fsm.GetCurrentState() == waitEverybodyHome)
					{
						fsm.SendEvent(EVERYBODY_HOME);
					}
				}

				yield return null;
			}
		}

		private bool CanGoHome(GameObject agent)
		{
			// True when no tile lies under the agent, or when the agent's tile and a random tile
			// in the first exit zone have different connection timestamps or the same label. False
			// only for matching timestamps with different labels.
			var fromTile = TileUtils.ResolveTile(agent.transform.position);
			if (fromTile == null)
			{
				return true;
			}

			if (exitZones == null)
			{
				exitZones = ZoneManager.GetZonesOfType(ZoneType.ENTER_EXIT.Id);
				Assertion.AssertNotNull(exitZones);
				Assertion.Assert(exitZones.Count > 0);
			}

			var exitZone = exitZones[0];
			var toTile = fromTile.Grid.GetTile(exitZone.GetRandomPosition());
			Assertion.AssertNotNull(toTile);
			if (fromTile.ConnectionLabelTimestamp != toTile.ConnectionLabelTimestamp)
			{
				return true;
			}

			return fromTile.ConnectionLabel == toTile.ConnectionLabel;
		}

		private void OnClearAll(ISignalParameters parameters)
		{
			foreach (var schedule in schedules)
			{
				schedule.Clear();
			}
		}
	}
}
