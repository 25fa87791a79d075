/*
 * Spawns, removes, saves and loads workers, and keeps each worker's hours up to date. Workers come
 * from the prefab pool through hire signals, a new-game signal, or save data. Each one gets a
 * character, a view, the default schedule and a link to the task manager before it is added to the
 * list. Hourly signals feed the hour to every worker's schedule and replan its goals. Two queries
 * expose the worker count and the monthly cost to other systems.
 */
using Common;
using Common.Query;
using Common.Signal;
using Common.Xml;
using System.Xml;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Game
{
	/// <remarks>
	/// The responsibility of this class is to properly handle addition and removal of instances
	/// of worker type.
	/// 
	/// The manager is also responsible for:
	/// - planning the schedules for workers - # of working hours, lunch break, etc.
	/// - maintaining the worker tasks which should be taken care of by the workers
	/// </remarks>
	[RequireComponent(typeof (SignalIntegrityHandler))]
	class WorkersManager : CharacterTypeManager<Worker>
	{
		#region Constants

		/// <summary>
		/// Both values are read by name as game variables.
		/// </summary>
		private static readonly IntGameVariable WORKER_SALARY = new IntGameVariable("WorkerSalary");
		private static readonly IntGameVariable INITIAL_WORKER_COUNT = new IntGameVariable("InitialWorkerCount");

		#endregion


		#region Inspector properties

		/// <summary>
		/// Both references must be set in the inspector; Awake asserts them.
		/// </summary>
		[SerializeField]
		private WorkerTasksManager tasksManager;

		[SerializeField]
		private PrefabManager pool;

		#endregion


		#region Cached components

		private SignalIntegrityHandler signalIntegrity;

		#endregion


		#region Prefab names

		private const string WORKER_PREFAB = "Worker";
		private const string ANTIWORKER_PREFAB = "AntiWorker";

		#endregion


		/// <summary>
		/// Handlers are registered through the required SignalIntegrityHandler component. The query
		/// resolvers registered here are removed again in OnDestroy.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			Assertion.AssertNotNull(tasksManager);
			Assertion.AssertNotNull(pool);

			signalIntegrity = GetComponent<SignalIntegrityHandler>();
			Assertion.AssertNotNull(signalIntegrity);

			signalIntegrity.Add(GameSignals.HIRE_WORKER, Hire);
			signalIntegrity.Add(GameSignals.FIRE_WORKER, Fire);
			signalIntegrity.Add(GameSignals.HIRE_ANTIWORKER, HireAntiWorker);
			signalIntegrity.Add(GameSignals.HOUR_CHANGED, OnHourChanged);
			signalIntegrity.Add(GameSignals.NEW_GAME_LOADED, HireOnNewGame);

			// Cost is the worker count times the salary variable, for example 4 workers at 100
			// each give 400.
			QuerySystem.RegisterResolver("GetMonthlyWorkerCost", request =>
				{
					int count = CharacterCount;
					int salary = WORKER_SALARY.Value;

					return count * salary;
				});
			QuerySystem.RegisterResolver("GetWorkerCount", (request) => CharacterCount);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			QuerySystem.RemoveResolver("GetMonthlyWorkerCost");
			QuerySystem.RemoveResolver("GetWorkerCount");
		}

		#region Private methods

		/// <summary>
		/// A hired worker is going to be assigned a schedule - see method "SetDefaultSchedule"
		/// </summary>
		/// <param name="parameters"></param>
		private void Hire(ISignalParameters parameters)
		{
			var tile = parameters.GetParameter("Tile") as Tile;
			Hire(tile, true);
		}

		/// <summary>
		/// Sets up the character, view and schedule, and calls Init with the task manager before
		/// Add. When useFunds is true, the worker's yearly salary is deducted. STAFF_ADDED is
		/// dispatched in both cases.
		/// </summary>
		private void Hire(Tile tile, bool useFunds)
		{
			var obj = pool.Request(WORKER_PREFAB);
			obj.transform.position = tile.Cell.BottomCenterWorldPosition;

			ResetCommonComponents(obj);

			var character = obj.GetComponent<Character>();
			// Each worker gets a speed drawn between 0.45 and 0.55.
			character.MoveSpeed = Random.Range(0.45f, 0.55f);
			character.Gender = Gender.ResolveRandomGender();
			character.CharacterName =
				NamesPool.GetRandomNameByGender(character.Gender.Id);

			HandsManager.AddHands(character);

			var view = obj.GetComponent<CharacterView>();
			view.Type = "Construction";
			view.FaceType = "Generic";
			view.Gender = character.Gender.Id;
			view.FaceGender = view.Gender;
			view.HeadGender = Gender.NONE.Id;

			var schedule = obj.GetComponent<Schedule>();
			SetDefaultSchedule(schedule);

			var worker = obj.GetComponent<Worker>();
			worker.Init(tasksManager);
			Add(worker);

			if (useFunds)
			{
				// The shared signal object is cleared first so parameters from an earlier dispatch
				// are not sent again.
				var deductSignal = GameSignals.USE_FUNDS;
				deductSignal.ClearParameters();
				deductSignal.AddParameter("Value", StaffType.WORKER.YearlySalary);
				deductSignal.AddParameter("Item", LocalizationCenter.GetTranslation(WORKER_PREFAB));
				deductSignal.Dispatch();
			}

			GameSignals.STAFF_ADDED.Dispatch();
		}


		/// <summary>
		/// The input parameters contain the worker game object. This is all which is needed for a worker,
		/// because the manager maintais a reference to his contents.
		/// </summary>
		/// <param name="parameters"></param>
		private void Fire(ISignalParameters parameters)
		{
			// The parameter must be a game object that carries a Worker component.
			var characterObject = parameters.GetParameter("CharacterObject") as GameObject;

			var worker = characterObject.GetComponent<Worker>();
			Assertion.AssertNotNull(worker);

			Remove(worker);
		}

		#endregion


		#region Spawn & Schedule

		/// <summary>
		/// This method resolves the default schedule for a worker - in what hours
		/// the worker would begin and end his/her work - how much lunch break he/she
		/// would have.
		/// </summary>
		/// <param name="schedule"></param>
		/// <returns></returns>
		private void SetDefaultSchedule(Schedule schedule)
		{
			// The worker has two work blocks, 7–13 and 14–16, with lunch from 13 to 14. Sort
			// orders the entries after they are added.
			schedule.Add(null, 7, 13, "Work");
			schedule.Add(null, 13, 14, "Lunch");
			schedule.Add(null, 14, 16, "Work");
			schedule.Sort();
		}

		#endregion


		#region Signals

		private void OnHourChanged(ISignalParameters parameters)
		{
			// The parameter is unboxed, so it must hold an int.
			int hour = (int) parameters.GetParameter("Hour");

			for (int i = 0; i < CharacterCount; i++)
			{
				var worker = GetCharacterByIndex(i);

				worker.Schedule.RememberTime(hour);
				worker.GoalSelector.Replan();
			}
		}


		/// <summary>
		/// Needs at least one workers' quarters zone. All starting workers are placed at random
		/// positions in the first such zone, and no funds are deducted.
		/// </summary>
		private void HireOnNewGame(ISignalParameters parameters)
		{
			var zones = ZoneManager.GetZonesOfType(ZoneType.WORKERS_QUARTERS.Id);
			Assertion.Assert(zones != null && zones.Count > 0);

			var grid = TileUtils.ResolveTileGrid();

			int count = INITIAL_WORKER_COUNT.Value;
			for (int i = 0; i < count; i++)
			{
				var tile = grid.GetTile(zones[0].GetRandomPosition());
				Hire(tile, false);
			}
		}

		#endregion


		#region Serializable

		public override void Serialize(XmlWriter writer)
		{
			for (int i = 0; i < CharacterCount; i++)
			{
				GetCharacterByIndex(i).Serialize(writer);
			}
		}

		/// <summary>
		/// Only child nodes tagged "Worker" are loaded; other tags are skipped.
		/// </summary>
		public override void Deserialize(SimpleXmlNode node)
		{
			for (int i = 0; i < node.Children.Count; i++)
			{
				var childNode = node.Children[i];

				if (childNode.TagName.Equals(WORKER_PREFAB))
				{
					Load(childNode);
				}
			}
		}

		/// <summary>
		/// Init and hands are set up before Deserialize. A loaded worker with no gender takes it
		/// from the view's stored gender id.
		/// </summary>
		private void Load(SimpleXmlNode node)
		{
			var obj = pool.Request(WORKER_PREFAB);

			var worker = obj.GetComponent<Worker>();
			worker.Init(tasksManager);
			HandsManager.AddHands(worker.Character);

			worker.Deserialize(node);
			if (Gender.NONE == worker.Character.Gender)
			{
				var view = obj.GetComponent<CharacterView>();
				worker.Character.Gender = Gender.Convert(view.Gender);
			}

			Add(worker);
		}

		#endregion

		/// <summary>
		/// Builds a worker from the "AntiWorker" prefab. Its name is numbered from the current
		/// count, so 3 workers give "Worker 4". The salary variable's value is deducted as a cost.
		/// </summary>
		private void HireAntiWorker(ISignalParameters parameters)
		{
			var tile = parameters.GetParameter("Tile") as Tile;
			var obj = pool.Request(ANTIWORKER_PREFAB);
			obj.transform.position = tile.Cell.BottomCenterWorldPosition;

			var character = obj.GetComponent<Character>();
			character.CharacterName = "Worker " + (CharacterCount + 1);
			character.MoveSpeed = Random.Range(0.45f, 0.55f);
			character.Gender = Gender.ResolveRandomGender();

			HandsManager.AddHands(character);

			var view = obj.GetComponent<CharacterView>();
			view.Type = "Construction";
			view.FaceType = "Generic";
			view.Gender = character.Gender.Id;
			view.FaceGender = view.Gender;
			view.HeadGender = Gender.NONE.Id;

			var schedule = obj.GetComponent<Schedule>();
			SetDefaultSchedule(schedule);

			var antiWorker = obj.GetComponent<Worker>();
			antiWorker.Init(tasksManager);
			Add(antiWorker);

			var deductSignal = GameSignals.USE_FUNDS;
			deductSignal.ClearParameters();
			deductSignal.AddParameter("Value", WORKER_SALARY.Value);
			deductSignal.AddParameter("Item", LocalizationCenter.GetTranslation(WORKER_PREFAB));
			deductSignal.Dispatch();

			GameSignals.STAFF_ADDED.Dispatch();
		}
	}
}
