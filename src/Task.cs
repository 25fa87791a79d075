using System;
using Common.Xml;
using UnityEngine;

namespace Game {
    /// <summary>
    /// Represents a unit of work, like fixing a broken pipe, retrieving a food
    /// crate, etc.
    /// </summary>
    [Serializable]
    public class Task {
        /// <summary>
        /// Task type description used for dismantle work.
        /// </summary>
        public const string DISMANTLE = "Dismantle";
        
        /// <summary>
        /// The object data is not restricted for an object from a TileGrid.<br/>
        /// For example, a plate task that marks that a plate should be picked,
        /// will previously have the plate object begin tracked by tasklist, so
        /// the character can go there to pick the already existing plate.
        /// </summary>
        private ObjectData objectData;
        [SerializeField] private bool done;
        /// <summary>
        /// The actual description of the task.<br/>
        /// For example, for picking a plate task, the description will be
        /// "CollectDishes".<br/>
        /// For the HumanResource to take a move task, the description will
        /// be "MoveObject".
        /// </summary>
        [SerializeField] private string taskTypeDescription;
        /// <summary>
        /// The character that is assigned to do the task.
        /// </summary>
        [SerializeField] private TaskDoer doer;
        private Tile targetTile;
        private CharacterSlot slot;
        private TaskType taskType;
        [SerializeField] private int priority;
        /// <summary>
        /// This is assigned by the TaskManager, so the Task can gain access
        /// to Reorder the task, in case the priority changes. Can be null if
        /// the Task is not assigned to any TaskManager.
        /// </summary>
        private TaskManager taskManager;
        /// <summary>
        /// The actual object this Task points to. Can be null.<br/>
        /// For a Move task, this is the CharacterSlot.
        /// </summary>
        [SerializeField] private GameObject targetObject;
        /// <summary>
        /// Creation time of the task. Among tasks of equal priority,
        /// the older one comes first.
        /// </summary>
        private DateTime timestamp;
        
        
        
        /// <summary>
        /// The target tile is required here and is asserted non-null.
        /// </summary>
        public Task(Tile targetTile, TaskType taskType) {
            this.targetTile = targetTile;
            Assertion.AssertNotNull(this.targetTile);
            Init(taskType);
        }

        
        /// <summary>
        /// No tile is set here. ResolveTaskTile falls back to the object's first image tile.
        /// </summary>
        public Task(ObjectData objectData, TaskType taskType) {
            this.objectData = objectData;
            Init(taskType);
        }
        
        
        /// <summary>
        /// Chains to the tile constructor first, so both the tile and the object data end up set
        /// and non-null.
        /// </summary>
        public Task(ObjectData objectData, Tile targetTile, TaskType taskType)
            : this(targetTile, taskType) {
            Assertion.AssertNotNull(objectData);
            this.objectData = objectData;
        }
        
        
        /// <summary>
        /// The slot's tile becomes the target tile, so ResolveTaskTile returns it before any object
        /// lookup.
        /// </summary>
        public Task(ObjectData objectData, CharacterSlot slot, TaskType taskType)
            : this(objectData, taskType) {
            this.slot = slot;
            targetTile = slot.Tile;
        }
        
        /// <summary>
        /// Only the GameObject is set. Its tile is resolved from its world position each time
        /// ResolveTaskTile runs.
        /// </summary>
        public Task(GameObject target, TaskType taskType) {
            targetObject = target;
            Init(taskType);
        }

        
        /// <summary>
        /// Priority and description are copied from the type, so later priority changes affect only
        /// this task. The timestamp breaks ties between equal priorities in the heap.
        /// </summary>
        private void Init(TaskType taskType) {
            this.taskType = taskType;
            priority = this.taskType.Priority;
            taskTypeDescription = this.taskType.Description;
            timestamp = DateTime.Now;
        }

        /// <summary>
        /// Needs object data; tasks built only from a tile or a GameObject have none.
        /// </summary>
        public string BuildItem => objectData.TileData.GetProperty("BuildItem");

        public bool IsDone => done;

        public void AssignDoer(TaskDoer doer) {
            Assertion.AssertNotNull(doer);
            // A task can be held by one doer only, and never after it is done.
            Assertion.Assert(!IsDone && !Assigned);
            this.doer = doer;
        }


        /// <summary>
        /// Only the current doer may release the task; the assertion catches a release by any other
        /// doer.
        /// </summary>
        public void Release(TaskDoer doer) {
            Assertion.Assert(this.doer == doer);
            this.doer = null;
            Assertion.Assert(!Assigned);
        }
        
        
        public bool Assigned => doer != null;

        /// <summary>
        /// Tasks without object data report zero effort instead of failing.
        /// </summary>
        public float EffortPerTile => objectData == null
            ? 0.0f
            : objectData.TileData.EffortPerTile;

        public TileItemStaticData TileData => objectData.TileData;

        /// <summary>
        /// Can only be set once. Assigning again while non-null fails the assertion.
        /// </summary>
        public ObjectData ObjectData {
            get => objectData;
            set {
                Assertion.Assert(objectData == null);
                objectData = value;
            }
        }

        /// <summary>
        /// Tasks with no object data are always valid. Otherwise validity follows the object's
        /// Active flag, so removing the object invalidates the task.
        /// </summary>
        public bool IsValid {
            get {
                if (objectData == null) {
                    return true;
                }
                return objectData.Active;
            }
        }

        /// <summary>
        /// Can only be set once, like ObjectData.
        /// </summary>
        public Tile TargetTile {
            get => targetTile;
            set {
                Assertion.Assert(targetTile == null);
                targetTile = value;
            }
        }

        public TaskType TaskType => taskType;

        public CharacterSlot Slot => slot;

        public TaskDoer Doer => doer;

        /// <summary>
        /// Sets the priority of this Task.<br/>
        /// Note that this key will be used to place then in the right place in the
        /// binary heap. So the binary heap needs to be reorded in that case.
        /// </summary>
        public int Priority {
            // Priority is the heap key, so every change must be followed by a reorder. Otherwise
            // the heap order would break.
            get => priority;
            set {
                priority = value;
                if (taskManager != null) {
                    taskManager.Reorder(this);
                }
            }
        }

        /// <summary>
        /// A task can belong to one manager only. The setter asserts it was unset.
        /// </summary>
        internal TaskManager TaskManager {
            get => taskManager;
            set {
                Assertion.Assert(taskManager == null);
                taskManager = value;
            }
        }

        public GameObject TargetObject => targetObject;

        public DateTime Timestamp => timestamp;

        /// <summary>
        /// Done tasks sort differently in the heap, so the task is reordered right after the flag
        /// changes.
        /// </summary>
        public void MarkAsDone() {
            done = true;
            if (taskManager != null) {
                taskManager.Reorder(this);
            }
        }

        /// <summary>
        /// Lookup order is the explicit tile, then the target object's position, then the object's
        /// first image tile. The first non-null source wins.
        /// </summary>
        public Tile ResolveTaskTile() {
            if (targetTile != null) {
                return targetTile;
            }
            if (targetObject != null) {
                return TileUtils.ResolveTile(targetObject.transform.position);
            }
            if (objectData != null) {
                return ObjectFirstTile;
            }
            Assertion.Assert(false, "Task tile can't be resolved: " +
                taskType.Description);
            return null;
        }

        /// <summary>
        /// Scans the rotated layout column by column and returns the first cell flagged 1. The cell
        /// offset is added to the object's MinPos. For example, MinPos (10,4) with the first
        /// flagged cell at (1,0) gives tile (11,4).
        /// </summary>
        public Tile ObjectFirstTile {
            get {
                if (objectData == null) {
                    return null;
                }
                TileItemLayout layout = objectData.RotatedLayout;
                for (int i = 0; i < layout.Width; ++i) {
                    for (int j = 0; j < layout.Height; ++j) {
                        if (layout.ContainsFlag(i, j, 1)) {
                            Tile tile = TileUtils.ResolveTile(
                                objectData.MinPos.x + i,
                                objectData.MinPos.y + j
                            );
                            Assertion.AssertNotNull(tile);
                            return tile;
                        }
                    }
                }
                Assertion.Assert(false,
                    "Can't have a tile data with no Image flag: " +
                    objectData.TileData.Id);
                return null;
            }
        }
    }
}
