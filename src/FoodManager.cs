/*
 * Creates a FoodCounter for each food-counter object that enters the world, keeps it in a map
 * keyed by its ObjectData, and attaches it to that object as a component; removal signals undo
 * both steps. Deserialize reads saved counters into a staging map keyed by object id.
 * ResolveFoodCounterInstance hands one back when the matching object is added, so deserialization
 * must run before the add signals for the loaded objects. Each day change clears the food in every
 * tracked counter, and Serialize writes out every tracked counter.
 */
using UnityEngine;
using Game;
using System.Collections.Generic;
using Common;

namespace Game {
	internal class FoodManager : SignalHandlerAcademiaComponent {
		private const int FOOD_TASK_TRIGGER_COUNT = 3;

		private const string FOOD_COUNTER = "FoodCounter";

		[SerializeField]
		private TaskManager taskManager;

		// Loaded ones
		private Dictionary<ObjectData, FoodCounter> foodCounterMap = new Dictionary<ObjectData, FoodCounter>();
		private InstanceWriter foodCounterWriter = new InstanceWriter(typeof(FoodCounter));

		// Staged ones used for loading.
		private Dictionary<int, FoodCounter> loadedFoodCounters = new Dictionary<int, FoodCounter>();
		private InstanceLoader foodCounterLoader = new InstanceLoader(typeof(FoodCounter));

		public FoodManager() {
		}

		protected override void Awake() {
			base.Awake();
			Assertion.AssertNotNull(taskManager);

			AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
			AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);

			AddSignalListener(GameSignals.DAY_CHANGED, OnDayChanged);
		}

		private void OnObjectAdded(Common.Signal.ISignalParameters parameters) {
			ObjectData objectData = parameters.GetParameter(GameSignals.PARAMETER_OBJECT_DATA) as ObjectData;

			// Dismantle markers are ignored here and in OnObjectRemoved, so additions and removals
			// stay paired.
			if (objectData.IsDismantleMarker()) {
				return;
			}

			if (!FOOD_COUNTER.Equals(objectData.TileDataId)) {
				// It's not [FoodCounter]
				return;
			}

			FoodCounter foodCounter = ResolveFoodCounterInstance(objectData);
			foodCounter.Init(taskManager);
			foodCounterMap[objectData] = foodCounter;

			objectData.AddComponent<FoodCounter>(foodCounter);
		}

		private void OnObjectRemoved(Common.Signal.ISignalParameters parameters) {
			ObjectData objectData = parameters.GetParameter(GameSignals.PARAMETER_OBJECT_DATA) as ObjectData;

			if (objectData.IsDismantleMarker()) {
				return;
			}

			if (!FOOD_COUNTER.Equals(objectData.TileDataId)) {
				// It's not a [FoodCounter].
				return;
			}

			// The assertion expects that every removed food-counter object was first registered
			// through OnObjectAdded.
			FoodCounter foodCounter = foodCounterMap.Find(objectData);
			Assertion.AssertNotNull(foodCounter);

			foodCounterMap.Remove(objectData);
			objectData.RemoveComponent<FoodCounter>();
		}

		private void OnDayChanged(Common.Signal.ISignalParameters parameters) {
			foreach (KeyValuePair<Game.ObjectData, FoodCounter> pair in foodCounterMap) {
				pair.Value.Clear();
			}
		}

		// Try to find an existing instance of [FoodCounter] which was loaded.
		// If not existing, create a new one.
		private FoodCounter ResolveFoodCounterInstance(ObjectData objectData) {
			FoodCounter foodCounter = loadedFoodCounters.Find(objectData.ObjectId);
			if (foodCounter != null) {
				// Removing the staged entry means each saved counter is claimed only once. Setting
				// ObjectData then asserts the ids match and refreshes the view and tasks.
				loadedFoodCounters.Remove(objectData.ObjectId);

				foodCounter.ObjectData = objectData;
				return foodCounter;
			}

			foodCounter = new FoodCounter(objectData);
			return foodCounter;
		}

		public override void Serialize(System.Xml.XmlWriter writer) {
			base.Serialize(writer);

			foreach (KeyValuePair<ObjectData, FoodCounter> pair in foodCounterMap) {
				foodCounterWriter.Write(writer, pair.Value);
			}
		}

		public override void Deserialize(Common.Xml.SimpleXmlNode node) {
			base.Deserialize(node);

			for (int index = 0; index < node.Children.Count; ++index) {
				Common.Xml.SimpleXmlNode childNode = node.Children[index];

				if ((FOOD_COUNTER).EqualsString(childNode.TagName)) {
					FoodCounter foodCounter = new FoodCounter();
					foodCounter.Init(taskManager);
					foodCounterLoader.Load(childNode, foodCounter);

					// Entries are keyed by saved object id, so a later saved entry with the same
					// id overwrites an earlier one.
					loadedFoodCounters[foodCounter.ObjectId] = foodCounter;
				}
			}
		}
	}

}
