/*
 * Hires, fires, saves and loads nurses. Hiring takes a pooled Nurse prefab, places it on the tile
 * from the signal, randomizes speed, gender and name, sets up its view and a default schedule,
 * gives it the shared task manager, registers it and charges the yearly salary. Add and Remove
 * also send nurse hired or removed signals, and each hour change is passed to every nurse's
 * schedule. The nurse count and the task manager are offered to other code through queries.
 */
using System.Collections.Generic;
using Common;
using Common.Query;
using Common.Signal;
using Common.Xml;
using UnityEngine;
using Common.Utils;

using System.Xml;

namespace Game{
	class NursesManager : CharacterTypeManager<Nurse>{

		[SerializeField]
		TaskManager tasksManager;

		[SerializeField] PrefabManager pool;
		const string NURSE_PREFAB = "Nurse";

		public NursesManager(){

		}

		protected override void Awake(){
			base.Awake();

			AddSignalListener(GameSignals.HIRE_NURSE, Hire);
			AddSignalListener(GameSignals.FIRE_NURSE, Fire);

			AddSignalListener(GameSignals.HOUR_CHANGED, OnHourChanged);

			QuerySystem.RegisterResolver("GetNursesCount", (request) => {
				return CharacterCount;
			});

			QuerySystem.RegisterResolver("GetNursesTaskManager", (request) => {
				return tasksManager;
			});
		}

		protected override void OnDestroy(){
			base.OnDestroy();

			QuerySystem.RemoveResolver("GetNursesCount");
			QuerySystem.RemoveResolver("GetNursesTaskManager");
		}

		void Hire(ISignalParameters parameters){
			Tile tile = parameters.GetParameter("Tile") as Tile;

			var go = pool.Request(NURSE_PREFAB);
			// The nurse is placed at the bottom center of the tile's cell.
			go.transform.position = tile.Cell.BottomCenterWorldPosition;
			ResetCommonComponents(go);

			Character character = go.GetComponent<Character>();
			// Float Random.Range includes both ends, so the speed falls between 0.45 and 0.65.
			character.MoveSpeed = Random.Range(0.45f, 0.65f);
			character.Gender = Gender.ResolveRandomGender();
			// The name is drawn for the chosen gender, so gender must be set first.
			character.CharacterName = NamesPool.GetRandomNameByGender(character.Gender.Id);

			HandsManager.AddHands(character);

			CharacterView view = go.GetComponent<CharacterView>();
			view.Type = NURSE_PREFAB;
			view.FaceType = "Generic";
			view.Gender = character.Gender.Id;
			// Body, face and head all use the character's gender id, so the look matches the name.
			view.FaceGender = view.Gender;
			view.HeadGender = view.Gender;

			Schedule schedule = go.GetComponent<Schedule>();
			SetDefaultSchedule(schedule);

			Nurse nurse = go.GetComponent<Nurse>();
			// Passes the shared task manager to the nurse and to her TaskDoer before she is
			// registered.
			nurse.Init(tasksManager);
			Add(nurse);

			Signal signal = GameSignals.USE_FUNDS;
			signal.ClearParameters();
			// One full yearly salary is charged at the moment of hiring.
			signal.AddParameter("Value", StaffType.NURSE.YearlySalary);
			signal.AddParameter("Item", LocalizationCenter.GetTranslation(NURSE_PREFAB));
			signal.Dispatch();

			GameSignals.STAFF_ADDED.Dispatch();
		}

		/// <summary>
		/// Work from 7 to 13, lunch from 13 to 14, then work from 14 to 16; Sort puts the entries
		/// in order after they are added.
		/// </summary>
		void SetDefaultSchedule(Schedule schedule){
			schedule.Add(null, 7, 13, "Work");
			schedule.Add(null, 13, 14, "Lunch");
			schedule.Add(null, 14, 16, "Work");
			schedule.Sort();
		}

		/// <summary>
		/// Registers with the base manager, then announces the nurse under the "Nurse" key.
		/// </summary>
		protected override void Add(Nurse nurse){
			base.Add(nurse);

			Signal signalNurseHired = GameSignals.NURSE_HIRED;
			signalNurseHired.ClearParameters();
			signalNurseHired.AddParameter(NURSE_PREFAB, nurse);
			signalNurseHired.Dispatch();
		}

		void Fire(ISignalParameters parameters){
			GameObject characterObject = parameters.GetParameter("CharacterObject") as GameObject;
			// The fired GameObject must carry a Nurse, or the assertion fails.
			Nurse nurse = characterObject.GetComponent<Nurse>();
			Assertion.AssertNotNull(nurse);
			Remove(nurse);
		}

		protected override void Remove(Nurse nurse){
			base.Remove(nurse);

			Signal signalNurseRemoved = GameSignals.NURSE_REMOVED;
			signalNurseRemoved.ClearParameters();
			signalNurseRemoved.AddParameter(NURSE_PREFAB, nurse);
			signalNurseRemoved.Dispatch();
		}

		void OnHourChanged(ISignalParameters parameters){
			// The Hour parameter must be a boxed int, or the cast throws.
			int hour = (int)parameters.GetParameter("Hour");
			for(int i = 0; i < CharacterCount; ++i){
				// Each nurse's schedule is told the new hour.
				GetCharacterByIndex(i).Schedule.RememberTime(hour);
			}
		}

		/// <summary>
		/// Writes nurses one after another; Deserialize reads back every child tagged Nurse.
		/// </summary>
		public override void Serialize(XmlWriter writer){
			for(int i = 0; i < CharacterCount; ++i){
				GetCharacterByIndex(i).Serialize(writer);
			}
		}

		public override void Deserialize(SimpleXmlNode node){
			for(int i = 0; i < node.Children.Count; ++i){
				var child = node.Children[i];
				// Children with any other tag are ignored.
				if(child.TagName.Equals(NURSE_PREFAB)){
					Load(child);
				}
			}
		}

		/// <summary>
		/// Rebuilds a nurse from saved data. Hands are added before her state is loaded, and gender
		/// is taken from the view when the save had none. Init and Add then follow, and Add sends
		/// the hired signal. Unlike Hire, no salary is charged and no default schedule is set.
		/// </summary>
		void Load(SimpleXmlNode node){
			var go = pool.Request(NURSE_PREFAB);

			Nurse nurse = go.GetComponent<Nurse>();
			HandsManager.AddHands(nurse.Character);

			nurse.Deserialize(node);
			if(nurse.Character.Gender == Gender.NONE){
				CharacterView view = go.GetComponent<CharacterView>();
				nurse.Character.Gender = Gender.Convert(view.Gender);
			}
			nurse.Init(tasksManager);

			Add(nurse);
		}
	}
}
