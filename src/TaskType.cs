/*
 * Fixed set of task kinds, each holding a description string and a default priority that Task
 * copies when it is created. Larger numbers rank first in TaskComparator, so at equal age a Cook
 * task (10) is reserved before CleanPee (5), and WashDishes (7) before RefillPlates (6). Convert
 * maps a description, such as one set on a prefab, back to its shared instance.
 */
using System.Collections.Generic;
using Common;

namespace Game {
    public class TaskType {
        /// <summary>
        /// Priority 0 is the lowest value used here.
        /// </summary>
        public static readonly TaskType OBJECT =
            new TaskType("Object", 0);
        public static readonly TaskType CARRY_FOOD_DELIVERY =
            new TaskType("CarryFoodDelivery", 1);
        public static readonly TaskType MOVE_OBJECT =
            new TaskType("MoveObject", 0);
        
        public static readonly TaskType CLEAN_PEE =
            new TaskType("CleanPee", 5);
  
        public static readonly TaskType CLEAN_LITTER =
            new TaskType("CleanLitter", 4);
        
        public static readonly TaskType DISPOSE_TRASH_BIN =
            new TaskType("DisposeTrashBin", 2);
        
        public static readonly TaskType DISPOSE_TRASH_TO_DUMPSTER =
            new TaskType("DisposeTrashToDumpster", 5);
        
        public static readonly TaskType FILL_REFRIGERATOR =
            new TaskType("FillRefrigerator", 10);
        
        public static readonly TaskType COOK =
            new TaskType("Cook", 10);

        public static readonly TaskType COLLECT_DISHES =
            new TaskType("CollectDishes", 9);

        public static readonly TaskType COLLECT_DISHES_FROM_PLATE_COUNTER =
            new TaskType("CollectDishesFromPlateCounter", 8);

        public static readonly TaskType WASH_DISHES =
            new TaskType("WashDishes", 7);

        public static readonly TaskType REFILL_PLATES =
            new TaskType("RefillPlates", 6);
        
        public static readonly TaskType TREAT_SICKNESS =
            new TaskType("TreatSickness", 5);

        /// <summary>
        /// It's a dictionary with Id of the TaskType as the key, and the value is the TaskType instance.
        /// The string Id is needed so Tasks can be instantiated using a description defined in the prefabs.
        /// </summary>
        private static readonly Dictionary<string, TaskType>
            ALL_TYPES_MAP = new Dictionary<string, TaskType>() {
                { OBJECT.Description, OBJECT },
                { CARRY_FOOD_DELIVERY.Description, CARRY_FOOD_DELIVERY },
                { CLEAN_PEE.Description, CLEAN_PEE },
                { CLEAN_LITTER.Description, CLEAN_LITTER },
                { FILL_REFRIGERATOR.Description, FILL_REFRIGERATOR },
                { COOK.Description, COOK },
                { DISPOSE_TRASH_BIN.Description, DISPOSE_TRASH_BIN },
                { DISPOSE_TRASH_TO_DUMPSTER.Description, DISPOSE_TRASH_TO_DUMPSTER },
                { COLLECT_DISHES.Description, COLLECT_DISHES },
                { WASH_DISHES.Description, WASH_DISHES },
                { REFILL_PLATES.Description, REFILL_PLATES },
                { TREAT_SICKNESS.Description, TREAT_SICKNESS },
                { COLLECT_DISHES_FROM_PLATE_COUNTER.Description, COLLECT_DISHES_FROM_PLATE_COUNTER }
            };
        
        /// <summary>
        /// Also serves as the key in ALL_TYPES_MAP; a second type with the same description would
        /// make the map's initializer throw when the class is first used.
        /// </summary>
        private readonly string description;
        /// <summary>
        /// Only a default: a Task can change its own Priority later without affecting this value.
        /// </summary>
        private readonly int priority;

        /// <summary>
        /// Private, so the static fields are the only instances there are.
        /// </summary>
        private TaskType(string description, int priority) {
            this.description = description;
            this.priority = priority;
        }

        /// <summary>
        /// Looks the description up in ALL_TYPES_MAP and asserts a match, so only types listed in
        /// that map can be produced here.
        /// </summary>
        public static TaskType Convert(string description) {
            var taskType = ALL_TYPES_MAP.Find(description);
            Assertion.AssertNotNull(taskType, description);
            return taskType;
        }

        public string Description => description;

        public int Priority => priority;
    }
}
