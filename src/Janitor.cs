/*
 * Component for a janitor character that wraps its task doer, schedule, GOAP agent and swarm item.
 * It offers the operations the janitor's behaviour uses: picking a dirt target from DirtManager or
 * from a nearest-object search, carrying litter, and moving trash into or out of dumpsters. Awake
 * must run before Init, since Init passes the task manager to the TaskDoer found in Awake. The
 * carried litter count drives the doer's carrying state. Saving writes this component's persisted
 * properties with every other AcademiaComponent on the object nested inside.
 */
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using Common.Utils;
using Common.Xml;
using GoapBrain;
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Game
{
    [RequireComponent(typeof(TaskDoer))]
    internal class Janitor : AcademiaComponent, IRecyclable, IntIdentifiable
    {
        [SerializeField]
        private float moveSpeed = 0.5f;

        [SerializeField]
        private Transform centerTransform;

        /// <summary>
        /// Amount taken out of a dumpster each time the janitor picks up a trash bag.
        /// </summary>
        private static readonly IntGameVariable TRASH_CAN_SMALL_CAPACITY = new IntGameVariable("TrashCanSmallCapacity");

        private TaskManager tasksManager;
        private TaskDoer doer;

        private int janitorId = -1;
        private Transform cachedTransform;
        private Character character;
        private TrashCan trashCan;
        private Schedule schedule;
        private SwarmItem swarm;
        private GoapAgent agent;
        /// <summary>
        /// Saved with the janitor and reset to false each day by JanitorsManager.
        /// </summary>
        private bool cleanedRandomTile;
        private DirtManager dirtManager;
        /// <summary>
        /// Dirt object the janitor is heading to. ReserveRandomDirt and the nearest-dirt search set
        /// it, and it is cleared on reset or when no current tile is found.
        /// </summary>
        private ObjectData targetDirt;
        private int carriedLitterCount;
        private TileItemLayout rotatedLayout = new TileItemLayout();
        /// <summary>
        /// Kept between calls so that ResolveNearestDirt can try earlier search results before
        /// searching again.
        /// </summary>
        private SimpleList<ObjectData> nearestResult = new SimpleList<ObjectData>();
        private Zone janitorsRoomZone;

        private InstanceWriter instanceWriter = new InstanceWriter(typeof(Janitor));
        private InstanceLoader loader = new InstanceLoader(typeof(Janitor));

        public void Init(TaskManager tasksManager, DirtManager dirtManager)
        {
            this.tasksManager = tasksManager;
            this.dirtManager = dirtManager;
            doer.Init(tasksManager);
        }

        private void Awake()
        {
            // centerTransform must be assigned in the inspector; CenterPosition reads it.
            Assertion.AssertNotNull(centerTransform);
            doer = GetComponent<TaskDoer>();
            cachedTransform = transform;
            character = GetComponent<Character>();
            schedule = GetComponent<Schedule>();
            Assertion.AssertNotNull(schedule);
            swarm = GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarm);
            agent = GetComponent<GoapAgent>();
            Assertion.AssertNotNull(agent);
        }

        /// <summary>
        /// Clears per-job state so a pooled janitor starts fresh, with Id back at -1.
        /// </summary>
        public override void ResetStates()
        {
            base.ResetStates();
            trashCan = null;
            janitorId = -1;
            targetDirt = null;
            carriedLitterCount = 0;
            janitorsRoomZone = null;
        }

        public void ReleaseTask()
        {
            doer.ReleaseTask();
        }

        public Task CurrentTask
        {
            get { return doer.Task; }
        }

        public Vector3 CenterPosition
        {
            get { return centerTransform.position; }
        }

        public Vector3 WorldPosition
        {
            get { return cachedTransform.position; }
        }

        [Persist]
        public float MoveSpeed
        {
            get { return moveSpeed; }
            set { moveSpeed = value; }
        }

        public float WorkDurationOnCurrentTask
        {
            // Requires a current task; the doer turns that task's per-tile effort into a duration.
            get { return doer.ComputeRealtimeWorkDuration(CurrentTask.EffortPerTile); }
        }

        public TaskDoer Doer
        {
            get { return doer; }
        }

        public Zone JanitorsRoomZone
        {
            get { return janitorsRoomZone; }
        }

        public Character Character
        {
            get { return character; }
        }

        /// <summary>
        /// Queries the first janitors' room zone only when no usable one is known, so a room that
        /// became unusable is replaced on the next call.
        /// </summary>
        public void ResolveJanitorsRoom()
        {
            if (HasJanitorsRoom()) return;
            IQueryRequest request = QuerySystem.Start("GetFirstZone");
            request.AddParameter("ZoneType", ZoneType.JANITORS_ROOM.Id);
            janitorsRoomZone = QuerySystem.Complete<Zone>(request);
        }

        public bool CanCarryLitter
        {
            get
            {
                // Carrying anything whose name doesn't start with Litter blocks picking up litter.
                // Otherwise the limit is Litter.MaxLitterCount: with a limit of 3 and 2 carried, a
                // pickup is still allowed.
                if (doer.Carrying && !doer.ObjectCarried.StartsWith("Litter"))
                {
                    return false;
                }
                return CarriedLitterCount < Litter.MaxLitterCount;
            }
        }

        /// <summary>
        /// Picks up the current task's object only if it has a Litter component.
        /// </summary>
        public void CarryLitter()
        {
            Assertion.AssertNotNull(CurrentTask.ObjectData);
            Litter litter = CurrentTask.ObjectData.GetComponent<Litter>();
            if (litter != null)
            {
                CarryLitter(litter);
            }
        }

        /// <summary>
        /// Goes through the CarriedLitterCount setter so the carried item is updated, then asks for
        /// the litter object to be removed from the world.
        /// </summary>
        public void CarryLitter(Litter litter)
        {
            CarriedLitterCount = CarriedLitterCount + litter.Count;
            Signal signal = GameSignals.REMOVE_OBJECT;
            signal.ClearParameters();
            signal.AddParameter("ObjectData", litter.ObjectData);
            signal.Dispatch();
        }

        /// <summary>
        /// Marks the doer as carrying Litter plus the level that Litter.ResolveLevel gives for the
        /// count. A count of 0 leaves the carrying state as it is; ClearCarriedLitter is what
        /// unmarks it.
        /// </summary>
        private void UpdateCarryingState()
        {
            if (carriedLitterCount > 0)
            {
                string carriedObject = "Litter" + Litter.ResolveLevel(carriedLitterCount);
                doer.MarkAsCarrying(carriedObject, CarryType.LIGHT);
            }
        }

        public void ClearCarriedLitter()
        {
            carriedLitterCount = 0;
            doer.UnmarkAsCarrying();
        }

        /// <summary>
        /// Returns the first TrashDumpster component among the dumpster objects in the zone at the
        /// given tile, or null if none has one.
        /// </summary>
        public TrashDumpster GetTrashBin(IntVector2 tilePosition)
        {
            Zone garbageZone = GetGarbageZone(tilePosition);
            IEnumerable<ObjectData> trashCans = garbageZone.GetObjects("TrashDumpster");
            foreach (ObjectData objectData in trashCans)
            {
                var trashBin = objectData.GetComponent<TrashDumpster>();
                if (trashBin != null) return trashBin;
            }
            return null;
        }

        public void AddLitterToDumpster(TrashDumpster trashBin)
        {
            trashBin.AddContent(1);
        }

        private Zone GetGarbageZone(IntVector2 tilePosition)
        {
            IQueryRequest request = QuerySystem.Start("GetZoneAtTilePosition");
            request.AddParameter("TilePosition", tilePosition);
            
            return QuerySystem.Complete<Zone>(request);
        }

        /// <summary>
        /// A room counts only if it was found and is still usable.
        /// </summary>
        public bool HasJanitorsRoom()
        {
            return JanitorsRoomZone != null && JanitorsRoomZone.IsUsable;
        }

        public TrashCan TrashCan
        {
            get { return trashCan; }
            set { trashCan = value; }
        }

        public Schedule Schedule
        {
            get { return schedule; }
        }

        /// <summary>
        /// Saved with a default of -1, the same value that ResetStates restores.
        /// </summary>
        [Persist(-1)]
        public int Id
        {
            get { return janitorId; }
            set { janitorId = value; }
        }

        [Persist(false)]
        public bool CleanedRandomTile
        {
            get { return cleanedRandomTile; }
            set { cleanedRandomTile = value; }
        }

        /// <summary>
        /// Stops the GOAP agent and clears its goals, drops the schedule's remembered time and
        /// recycles the swarm item.
        /// </summary>
        public void Recycle()
        {
            agent.ClearGoals();
            agent.Stop();
            schedule.ForgetTime();
            swarm.Recycle();
        }

        /// <summary>
        /// Takes a random dirt from the manager's clean list and keeps it as the target only if the
        /// character can reach its min tile. targetDirt is left unchanged on failure.
        /// </summary>
        public bool ReserveRandomDirt()
        {
            ObjectData randomDirt = dirtManager.GetRandomDirtToClean();
            if (randomDirt == null)
            {
                return false;
            }

            if (character.CanReach(randomDirt.MinPos))
            {
                targetDirt = randomDirt;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tries the cached results from the last search first. Only if none still qualifies does
        /// it search again from the tile under the character, with a filter that skips dirt already
        /// reserved or below DIRT_LEVEL1.
        /// </summary>
        public bool ResolveNearestDirt()
        {
            if (nearestResult.Count > 0 && ResolveNearestDirtFromResult())
            {
                return true;
            }

            Tile currentTile = TileUtils.ResolveTile(Character.WorldPosition);
            if (currentTile == null)
            {
                // Without a current tile there is nothing to search from, so the old target is
                // dropped.
                targetDirt = null;
                return false;
            }

            ObjectsManager.ResolveNearestObject("Dirt", currentTile.Position, nearestResult,
                (objectData) =>
                {
                    DirtData dirtData = objectData.GetComponent<DirtData>();
                    if (dirtData == null) return false;
                    return !dirtData.HasCleaner && dirtData.DirtValue >= DirtData.DIRT_LEVEL1;
                });

            return ResolveNearestDirtFromResult();
        }

        /// <summary>
        /// Walks the results from the last entry back and takes the first one that is reachable,
        /// has DirtData, is unreserved and is at DIRT_LEVEL1 or above. The checks are repeated
        /// because cached entries may have been cleaned or reserved since the search.
        /// </summary>
        private bool ResolveNearestDirtFromResult()
        {
            for (int i = nearestResult.Count - 1; i >= 0; --i)
            {
                ObjectData nearestObject = nearestResult[i];
                if (nearestObject != null && character.CanReach(nearestObject.MinPos))
                {
                    DirtData dirtData = nearestObject.GetComponent<DirtData>();
                    if (dirtData == null) continue;

                    if (!dirtData.HasCleaner && dirtData.DirtValue >= DirtData.DIRT_LEVEL1)
                    {
                        targetDirt = nearestObject;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Requires a target to have been set.
        /// </summary>
        public IntVector2 TargetDirtPosition
        {
            get
            {
                Assertion.AssertNotNull(targetDirt);
                return targetDirt.MinPos;
            }
        }

        [Persist]
        public int CarriedLitterCount
        {
            get { return carriedLitterCount; }
            // Every assignment refreshes the carrying state.
            set
            {
                carriedLitterCount = value;
                UpdateCarryingState();
            }
        }

        public ObjectData TargetDirt
        {
            get { return targetDirt; }
        }

        /// <summary>
        /// Only valid while the current task disposes trash to a dumpster; returns the position of
        /// a random slot of that dumpster.
        /// </summary>
        public IntVector2 GetDisposeTrashToTruckDumpsterPosition()
        {
            Assertion.Assert(doer.HasTask && doer.Task.TaskType == TaskType.DISPOSE_TRASH_TO_DUMPSTER);
            ObjectData objectData = doer.Task.ObjectData;
            Assertion.Assert(objectData.TileDataId == "TrashDumpster");
            return objectData.GetRandomSlot().Position;
        }

        /// <summary>
        /// Under the same task, removes one small trash can's worth from the dumpster and marks the
        /// janitor as carrying a trash bag.
        /// </summary>
        public void TakeTrashFromDumpster()
        {
            Assertion.Assert(doer.HasTask && doer.Task.TaskType == TaskType.DISPOSE_TRASH_TO_DUMPSTER);
            var trashDumpster = doer.Task.ObjectData.GetComponent<TrashDumpster>();
            trashDumpster.RemoveContent(TRASH_CAN_SMALL_CAPACITY.Value);
            doer.MarkAsCarrying("TrashBag", CarryType.LIGHT);
        }

        /// <summary>
        /// Writes this component's persisted properties, then each other AcademiaComponent on the
        /// object, all inside this component's element. Deserialize reads them back by type name.
        /// </summary>
        public override void Serialize(XmlWriter writer)
        {
            instanceWriter.Start(writer);
            instanceWriter.WriteProperties(writer, this);

            var writableComponents = gameObject.GetComponents<AcademiaComponent>();

            foreach (AcademiaComponent academiaComponent in writableComponents)
            {
                if (academiaComponent != this)
                {
                    academiaComponent.Serialize(writer);
                }
            }

            instanceWriter.End(writer);
        }

        /// <summary>
        /// Loads persisted properties, then gives each AcademiaComponent on the object the first
        /// child node named after its type, skipping any with no such node.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            loader.Load(node, this);

            var readableComponents = gameObject.GetComponents<AcademiaComponent>();

            foreach (AcademiaComponent academiaComponent in readableComponents)
            {
                var componentNode = node.FindFirstNodeInChildren(academiaComponent.GetType().Name);
                if (componentNode != null)
                {
                    academiaComponent.Deserialize(componentNode);
                }
            }
        }
    }
}
