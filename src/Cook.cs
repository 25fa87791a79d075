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
		private const string REFRIGERATOR = "Refrigerator";
		private const string KITCHEN_SINK = "KitchenSink";
		private static readonly IntVector2[] SIDES = { new IntVector2(0, -1), new IntVector2(-1, 0), new IntVector2(1, 0), new IntVector2(0, 1) };

		TaskDoer doer;
		Character character;
		Schedule schedule;

		readonly SimpleList<ObjectData> nearestCrates = new SimpleList<ObjectData>();
		readonly SimpleList<ObjectData> nearestObjects = new SimpleList<ObjectData>();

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
		/// Requires a usable kitchen, a task object inside it and what the task is worked with.
		/// </summary>
		bool CanDoTask(Task task){
			if(!HasKitchen || task.ObjectData == null){
				return false;
			}
			return ZoneHandler.Zone.Contains(task.ObjectData.MinPos) && HasStockFor(task);
		}

		/// <summary>
		/// Cooking takes food from a refrigerator, refilling the counter's plates takes a sink's
		/// clean plates, collected dishes go into a sink, and a refrigerator still empty is filled
		/// from a food crate.
		/// </summary>
		bool HasStockFor(Task task){
			TaskType taskType = task.TaskType;
			if(taskType == TaskType.FILL_REFRIGERATOR){
				return ObjectCountManager.GetObjectCount(FOOD_CRATE) > 0 && task.ObjectData.GetComponent<Refrigerator>().ContentAmount <= 0;
			}
			if(taskType == TaskType.COOK){
				return ResolveKitchenObject(REFRIGERATOR, taskType) != null;
			}
			if(taskType == TaskType.REFILL_PLATES || taskType == TaskType.COLLECT_DISHES_FROM_PLATE_COUNTER){
				return ResolveKitchenObject(KITCHEN_SINK, taskType) != null;
			}
			return true;
		}

		/// <summary>
		/// The object of the name in the cook's kitchen, nearest to the cook, that serves the task: a
		/// refrigerator with food to cook, a sink with clean plates to refill the counter; null when
		/// there is none.
		/// </summary>
		public ObjectData ResolveKitchenObject(string objectName, TaskType taskType){
			if(!HasKitchen){
				return null;
			}
			Tile tile = TileUtils.ResolveTile(character.WorldPosition);
			nearestObjects.Clear();
			ObjectsManager.ResolveNearestObject(objectName, tile.Position, nearestObjects, objectData => {
				if(!ZoneHandler.Zone.Contains(objectData.MinPos)){
					return false;
				}
				Refrigerator refrigerator = objectData.GetComponent<Refrigerator>();
				if(refrigerator != null && taskType == TaskType.COOK){
					return refrigerator.ContentAmount > 0;
				}
				KitchenSink sink = objectData.GetComponent<KitchenSink>();
				if(sink != null && taskType == TaskType.REFILL_PLATES){
					return sink.CleanPlatesCount > 0;
				}
				return true;
			});
			return nearestObjects.Count > 0 ? nearestObjects[nearestObjects.Count - 1] : null;
		}

		/// <summary>
		/// Where the cook works the object from: the slot of the task on it, else one of its slots,
		/// else a free tile beside it; null when there is none.
		/// </summary>
		public Tile ResolveWorkTile(ObjectData objectData){
			if(doer.HasTask && doer.Task.ObjectData == objectData && doer.Task.Slot != null){
				return doer.Task.Slot.Tile;
			}
			CharacterSlot slot = objectData.GetRandomSlot();
			if(slot != null){
				return slot.Tile;
			}
			TileGrid grid = TileUtils.ResolveTileGrid();
			foreach(IntVector2 side in SIDES){
				Tile tile = grid.GetTile(objectData.MinPos.x + side.x, objectData.MinPos.y + side.y);
				if(tile != null && !tile.HasPhysicalBlocker){
					return tile;
				}
			}
			return null;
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
			// The tree gives the nearest crate.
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
