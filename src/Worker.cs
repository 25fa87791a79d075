/*
 * Worker component built on TaskDoer that caches its transform and sibling components at Awake and
 * exposes movement, reachability and schedule data to the GOAP actions. It also keeps a lazily
 * found workers' quarters zone. Finishing a task additionally raises WORKER_TASK_FINISHED, and
 * recycling clears the agent's goals and stops it before recycling the swarm item. Serialization
 * writes its own persisted properties, then every other AcademiaComponent on the object inside the
 * same element; loading matches each component to a child node by type name.
 */
using System.Xml;
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using Common.Utils;
using Common.Xml;
using GoapBrain;
using JalnoRix.AStar;
using UnityEngine;

namespace Game {
    class Worker : TaskDoer, IRecyclable, IntIdentifiable {
        private Transform cachedTransform;
        [SerializeField]
        private float moveSpeed = 0.5f;
        /// <summary>
        /// One instance per worker, shared through the Reachability property and given its target
        /// tile by PrepareReachability.
        /// </summary>
        private WorkerPhysicalBlockerReachability reachability;
        private readonly AStarPath<Tile> taskPath = new AStarPath<Tile>();
        private Schedule schedule;
        private GoalSelector goalSelector;
        /// <summary>
        /// Starts at -1, the same value ResetStates and the Persist default use.
        /// </summary>
        private int id = -1;
        private TileItemLayout rotatedLayout = new TileItemLayout();
        private SwarmItem swarm;
        private GoapAgent agent;
        /// <summary>
        /// Found lazily by ResolveWorkersQuarters and cleared by ResetStates.
        /// </summary>
        private Zone workersQuartersZone;
        /// <summary>
        /// Writer and loader bound to the Worker type, used for this component's own persisted
        /// properties.
        /// </summary>
        private InstanceWriter instanceWriter = new InstanceWriter(typeof(Worker));
        private InstanceLoader loader = new InstanceLoader(typeof(Worker));

        /**============================================================================================================*/
        public Worker() {
        }
        /**============================================================================================================*/
        protected override void Awake() {
            base.Awake();
            cachedTransform = transform;
            schedule = GetComponent<Schedule>();
            // Each required sibling component is asserted present at Awake; later members use them
            // without null checks.
            Assertion.AssertNotNull(schedule);
            goalSelector = GetComponent<GoalSelector>();
            Assertion.AssertNotNull(goalSelector);
            swarm = GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarm);
            agent = GetComponent<GoapAgent>();
            Assertion.AssertNotNull(agent);
            reachability = new WorkerPhysicalBlockerReachability(gameObject);
        }
        /**============================================================================================================*/
        public override void ResetStates() {
            base.ResetStates();
            id = -1;
            workersQuartersZone = null;
        }
        /**============================================================================================================*/
        public Reachability<Tile> Reachability {
            get { return reachability; }
        }
        /**============================================================================================================*/
        public void PrepareReachability() {
            // Without a task the reachability keeps whatever target tile it had before.
            if(HasTask) {
                var tile = Task.ResolveTaskTile();
                reachability.TargetTile = tile;
            }
        }
        /**============================================================================================================*/
        public Vector3 WorldPosition {
            get { return cachedTransform.position; }
        }
        /**============================================================================================================*/
        [Persist]
        public float MoveSpeed {
            get { return moveSpeed; }
            set { moveSpeed = value; }
        }
        /**============================================================================================================*/
        public float WorkDurationOnCurrentTask {
            // Converts the current task's effort per tile with the inherited
            // ComputeRealtimeWorkDuration; WorkOnTask reads this once per start.
            get { return ComputeRealtimeWorkDuration(CurrentTask.EffortPerTile); }
        }
        /**============================================================================================================*/
        public Zone WorkersQuartersZone {
            get { return workersQuartersZone; }
        }
        /**============================================================================================================*/
        public Schedule Schedule {
            get {
                return schedule;
            }
        }
        /**============================================================================================================*/
        public GoalSelector GoalSelector {
            get {
                return goalSelector;
            }
        }
        /**============================================================================================================*/
        [Persist(-1)]
        public int Id {
            get { return id; }
            set { id = value; }
        }
        /**============================================================================================================*/
        public override void MarkCurrentTaskAsDone() {
            base.MarkCurrentTaskAsDone();
            // The signal is sent only after the base has marked the task done.
            GameSignals.WORKER_TASK_FINISHED.Dispatch();
        }
        /**============================================================================================================*/
        public void ResolveWorkersQuarters() {
            // A zone that still exists but is no longer usable is looked up again.
            if(HasWorkersQuarters()) {
                return;
            }
            var request = QuerySystem.Start("GetFirstZone");
            request.AddParameter("ZoneType", ZoneType.WORKERS_QUARTERS.Id);
            workersQuartersZone = QuerySystem.Complete<Zone>(request);
        }
        /**============================================================================================================*/
        public bool HasWorkersQuarters() {
            return workersQuartersZone != null && workersQuartersZone.IsUsable;
        }
        /**============================================================================================================*/
        public void Recycle() {
            // Goals are cleared and the agent stopped before the swarm item is recycled.
            agent.ClearGoals();
            agent.Stop();
            schedule.ForgetTime();
            swarm.Recycle();
        }
        /**============================================================================================================*/
        public override void Serialize(XmlWriter writer) {
            instanceWriter.Start(writer);
            instanceWriter.WriteProperties(writer, this);
            // Multiple academia components are allowed
            var components = gameObject.GetComponents<AcademiaComponent>();
            foreach(var component in components) {
                // The worker's own properties are written above, so it is skipped if it appears
                // among the found components; each other component writes inside the worker's
                // element.
                if(component != this as AcademiaComponent) {
                    component.Serialize(writer);
                }
            }
            instanceWriter.End(writer);
        }
        /**============================================================================================================*/
        public override void Deserialize(SimpleXmlNode node) {
            loader.Load(node, this);
            // Multiple academia components are allowed
            var components = gameObject.GetComponents<AcademiaComponent>();
            foreach(var component in components) {
                // Unlike Serialize, this loop does not skip the worker. Each component, the worker
                // included, is loaded only if a child node named after its type's short name
                // exists. Two components of one type would both read the first such node.
                var nodeName = component.GetType().Name;
                var componentNode = node.FindFirstNodeInChildren(nodeName);
                if(componentNode != null) {
                    component.Deserialize(componentNode);
                }
            }
        }
    }
}
