/*
 * Keeps the roster of cooks in the kitchen. Hire and Load both take a cook from the pooled "Cook"
 * prefab, give it hands, call Init with the task manager and then Add, which records it and
 * dispatches COOK_HIRED; Fire looks up the Cook component and calls Remove, which dispatches
 * COOK_REMOVED. Serialize writes the cooks in index order, and Deserialize rebuilds only the child
 * nodes tagged "Cook". Awake registers the signal listeners and the cook-count query, and
 * OnDestroy removes the query.
 */
using Common;
using Common.Query;
using Common.Signal;
using Common.Xml;
using UnityEngine;

using System.Xml;

namespace Game{
	/// <summary>
	/// Hires, fires, loads and saves cooks, and advances their schedules as the hours pass.
	/// COOK_HIRED and COOK_REMOVED carry the cook under "Cook" for the kitchen assignment.
	/// </summary>
	class CooksManager : CharacterTypeManager<Cook>{

		[SerializeField] TaskManager tasksManager;
		[SerializeField] PrefabManager pool;

		/// <summary>
		/// One name serves as the pool key, the view type, the save tag, the signal parameter key
		/// and the localization key for the salary item.
		/// </summary>
		const string COOK_PREFAB = "Cook";

		protected override void Awake(){
			base.Awake();

			Assertion.AssertNotNull(tasksManager);
			Assertion.AssertNotNull(pool);

			AddSignalListener(GameSignals.HIRE_COOK, Hire);
			AddSignalListener(GameSignals.FIRE_COOK, Fire);
			AddSignalListener(GameSignals.HOUR_CHANGED, OnHourChanged);

			// The count is read live on each query, so it follows every Add and Remove.
			QuerySystem.RegisterResolver(QueryIds.GET_COOK_COUNT, (request) => {
				return CharacterCount;
			});
		}

		protected override void OnDestroy(){
			base.OnDestroy();

			QuerySystem.RemoveResolver(QueryIds.GET_COOK_COUNT);
		}

		/// <summary>
		/// Looks and name come before Add, because Add announces the cook. The yearly salary is
		/// charged once, at hire.
		/// </summary>
		void Hire(ISignalParameters parameters){
			Tile tile = parameters.GetParameter("Tile") as Tile;

			var go = pool.Request(COOK_PREFAB);
			go.transform.position = tile.Cell.BottomCenterWorldPosition;
			ResetCommonComponents(go);

			Character character = go.GetComponent<Character>();
			// Each cook gets a walking speed between 0.45 and 0.55.
			character.MoveSpeed = Random.Range(0.45f, 0.55f);
			character.Gender = Gender.ResolveRandomGender();
			character.CharacterName = NamesPool.GetRandomNameByGender(character.Gender.Id);

			HandsManager.AddHands(character);

			CharacterView view = go.GetComponent<CharacterView>();
			view.Type = COOK_PREFAB;
			view.FaceType = "Generic";
			view.Gender = character.Gender.Id;
			// Face and head use the same gender as the body.
			view.FaceGender = view.Gender;
			view.HeadGender = view.Gender;

			SetDefaultSchedule(go.GetComponent<Schedule>());

			Cook cook = go.GetComponent<Cook>();
			cook.Init(tasksManager);
			Add(cook);

			// USE_FUNDS is a shared signal, so old parameters are cleared before this call's value
			// and item are set.
			Signal signal = GameSignals.USE_FUNDS;
			signal.ClearParameters();
			signal.AddParameter("Value", StaffType.COOK.YearlySalary);
			signal.AddParameter("Item", LocalizationCenter.GetTranslation(COOK_PREFAB));
			signal.Dispatch();

			GameSignals.STAFF_ADDED.Dispatch();
		}

		/// <summary>
		/// 7 to 13 work, 13 to 14 lunch, 14 to 16 work.
		/// </summary>
		void SetDefaultSchedule(Schedule schedule){
			schedule.Add(null, 7, 13, "Work");
			schedule.Add(null, 13, 14, "Lunch");
			schedule.Add(null, 14, 16, "Work");
			schedule.Sort();
		}

		protected override void Add(Cook cook){
			base.Add(cook);

			Signal signal = GameSignals.COOK_HIRED;
			signal.ClearParameters();
			signal.AddParameter(COOK_PREFAB, cook);
			signal.Dispatch();
		}

		void Fire(ISignalParameters parameters){
			GameObject characterObject = parameters.GetParameter("CharacterObject") as GameObject;
			Cook cook = characterObject.GetComponent<Cook>();
			Assertion.AssertNotNull(cook);
			Remove(cook);
		}

		protected override void Remove(Cook cook){
			base.Remove(cook);

			Signal signal = GameSignals.COOK_REMOVED;
			signal.ClearParameters();
			signal.AddParameter(COOK_PREFAB, cook);
			signal.Dispatch();
		}

		void OnHourChanged(ISignalParameters parameters){
			// The cast assumes HOUR_CHANGED carries the hour as a boxed int, which is what
			// DayTimer adds.
			int hour = (int)parameters.GetParameter("Hour");
			for(int i = 0; i < CharacterCount; ++i){
				GetCharacterByIndex(i).Schedule.RememberTime(hour);
			}
		}

		public override void Serialize(XmlWriter writer){
			for(int i = 0; i < CharacterCount; ++i){
				GetCharacterByIndex(i).Serialize(writer);
			}
		}

		public override void Deserialize(SimpleXmlNode node){
			for(int i = 0; i < node.Children.Count; ++i){
				var child = node.Children[i];
				// Children with any other tag are skipped.
				if(child.TagName.Equals(COOK_PREFAB)){
					Load(child);
				}
			}
		}

		/// <summary>
		/// Saves without a gender take it from the stored view gender.
		/// </summary>
		void Load(SimpleXmlNode node){
			var go = pool.Request(COOK_PREFAB);

			Cook cook = go.GetComponent<Cook>();
			HandsManager.AddHands(cook.Character);

			// Init and Add run only after the saved state is read, so COOK_HIRED carries the
			// loaded cook.
			cook.Deserialize(node);
			if(cook.Character.Gender == Gender.NONE){
				CharacterView view = go.GetComponent<CharacterView>();
				cook.Character.Gender = Gender.Convert(view.Gender);
			}
			cook.Init(tasksManager);

			Add(cook);
		}
	}
}
