using System.Xml;
using Common.Math;
using Common.Utils;
using Common.Xml;
using UnityEngine;

namespace Game {
	/// <summary>
	/// Kitchen staff member; it only accepts tasks on objects inside this cook's own kitchen zone.
	/// </summary>
	[RequireComponent(typeof(TaskDoer))]
	internal class Cook : ZoneStaffAdapter<Cook, Kitchen> {

		private const string FOOD_CRATE = "FoodCrate";

		TaskDoer doer;
		Character character;
		Schedule schedule;

		readonly SimpleList<ObjectData> nearestCrates = new SimpleList<ObjectData>();

		InstanceWriter instanceWriter = new InstanceWriter(typeof(Cook));
		InstanceLoader loader = new InstanceLoader(typeof(Cook));

		/// <summary>
		/// Must run after Awake, since doer is assigned there.
		/// </summary>
		public void Init(TaskManager tasksManager){
			doer.Init(tasksManager);
		}

		protected override void Awake(){
			base.Awake();

			doer = GetComponent<TaskDoer>();
			// The TaskDoer consults CanDoTask before reserving a task, so this filter decides
			// which kitchen objects this cook serves.
			doer.SetTaskReservationCondition(CanDoTask);

			character = GetComponent<Character>();
			Assertion.AssertNotNull(character);

			schedule = GetComponent<Schedule>();
			Assertion.AssertNotNull(schedule);
		}

		/// <summary>
		/// Requires a usable kitchen and a task object inside it.
		/// </summary>
		bool CanDoTask(Task task){
			if(!HasKitchen || task.ObjectData == null){
				return false;
			}
			return ZoneHandler.Zone.Contains(task.ObjectData.MinPos);
		}

		public bool HasKitchen{
			get{
				return HasZoneHandler && ZoneHandler.Zone.IsUsable;
			}
		}

		/// <summary>
		/// The tile of the food crate nearest to the cook; there must be one.
		/// </summary>
		public IntVector2 GetFoodCratePosition(){
			Tile tile = TileUtils.ResolveTile(character.WorldPosition);
			nearestCrates.Clear();
			ObjectsManager.ResolveNearestObject(FOOD_CRATE, tile.Position, nearestCrates);
			Assertion.Assert(nearestCrates.Count > 0);
			// The nearest comes last.
			return nearestCrates[nearestCrates.Count - 1].MinPos;
		}

		public TaskDoer TaskDoer{
			get{
				return doer;
			}
		}

		public Character Character{
			get{
				return character;
			}
		}

		public Schedule Schedule{
			get{
				return schedule;
			}
		}

		/// <summary>
		/// Writes the cook's own properties, then every other AcademiaComponent on the object,
		/// nested in one element so the save keeps them together.
		/// </summary>
		public override void Serialize(XmlWriter writer){
			instanceWriter.Start(writer);

			instanceWriter.WriteProperties(writer, this);

			var components = gameObject.GetComponents<AcademiaComponent>();
			foreach(var component in components){
				if(component != this){
					component.Serialize(writer);
				}
			}

			instanceWriter.End(writer);
		}

		public override void Deserialize(SimpleXmlNode node){
			loader.Load(node, this);

			var components = gameObject.GetComponents<AcademiaComponent>();
			foreach(var component in components){
				var child = node.FindFirstNodeInChildren(component.GetType().Name);
				if(child != null){
					component.Deserialize(child);
				}
			}
		}
	}
}
