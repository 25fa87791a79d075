/*
 * Abstract GOAP action for a Character that finds a tile path with jump point search and then
 * moves along it with a PathMover. A subclass calls SetPath or SetPathWithIdentifier and then
 * Begin. Begin restarts the internal state machine: Begin, AStarSearch, StartPathMover,
 * PathMoverUpdate, and finally Done. A search with no reachable path, or a mover that reports
 * failure, leads to Failed. Start only reports RUNNING. Each Update ticks the machine and maps
 * Done to SUCCESS and Failed to FAILED, so the planner sees the outcome on the tick the machine
 * reaches either state.
 */
using Common.Fsm;
using GoapBrain;
using JalnoRix.AStar;

namespace Game
{
    public abstract class JpePathMoverAction : ComponentAction<Character>
    {
        /// <summary>
        /// Built once from the constructor's reachability. Its Reachability is also what the search
        /// uses to decide which tiles can be entered.
        /// </summary>
        private readonly PathMover pathMover;

        private readonly Fsm fsm = new Fsm("PathMoverAction");

        private const string BEGIN = "Begin";
        private const string FINISHED = "Finished";
        private const string FAILED = "Failed";

        /// <summary>
        /// Kept as fields so Update can recognise the finishing states by reference.
        /// </summary>
        private FsmState done;
        private FsmState failed;

        private Tile startPos;
        private Tile endPos;

        /// <summary>
        /// Used only when no end tile is set. It lets the search stop at any tile the identifier
        /// accepts, not at one fixed tile.
        /// </summary>
        private GoalIdentifier<Tile> goalIdentifier;

        /// <summary>
        /// One resolution object is reused across runs and reinitialized each time the Begin state
        /// runs.
        /// </summary>
        private AStarResolution<Tile> aStarResolution = new JumpPointSearchResolution();

        public JpePathMoverAction(Reachability<Tile> reachability)
        {
            pathMover = new PathMover("PathMoverAction", reachability);

            // The state graph is built once per action instance. Later runs only restart it
            // through Begin.
            PrepareFsm();
        }

        private void PrepareFsm()
        {
            var beginState = fsm.AddState(BEGIN);
            var aStarSearchState = fsm.AddState("AStarSearch");
            var startPathMoverState = fsm.AddState("StartPathMover");
            var pathMoverUpdateState = fsm.AddState("PathMoverUpdate");
            done = fsm.AddState("Done");
            failed = fsm.AddState(FAILED);

            beginState.AddAction(
                new FsmDelegateAction(beginState,
                    (FsmState owner) => {
                        Assertion.AssertNotNull(startPos);
                        // Precondition: a start tile and either an end tile or a goal identifier
                        // must have been set before Begin.
                        Assertion.Assert(endPos != null || goalIdentifier != null);

                        // An end tile wins if present. The two setters clear each other's target,
                        // so normally only one is set.
                        if (endPos != null) {
                            aStarResolution.Init(
                                startPos.Handle, endPos.Handle,
                                TileHeuristicCostCalculator.GetInstance(), pathMover.Reachability);
                        } else {
                            Assertion.AssertNotNull(goalIdentifier);
                            aStarResolution.Init(
                                startPos.Handle, goalIdentifier,
                                TileHeuristicCostCalculator.GetInstance(), pathMover.Reachability);
                        }

                        owner.SendEvent(FINISHED);
                    }
                )
            );

            aStarSearchState.AddAction(
                new FsmDelegateAction(aStarSearchState,
                    (FsmState owner) => {
                        aStarResolution.Execute();

                        // Only a reachable path moves on to walking. Otherwise the machine goes to
                        // Failed, which Update reports as FAILED.
                        if (aStarResolution.Path.Reachable) {
                            owner.SendEvent(FINISHED);
                        } else {
                            owner.SendEvent(FAILED);
                        }
                    }
                )
            );

            startPathMoverState.AddAction(
                new FsmDelegateAction(startPathMoverState,
                    (FsmState owner) => {
                        // The character's transform and current final move speed are read here,
                        // when walking begins. endPos is null when the path was set with a goal
                        // identifier.
                        pathMover.Start(CachedComponent.SelfTransform, CachedComponent.FinalMoveSpeed, aStarResolution.Path, endPos);
                        owner.SendEvent(FINISHED);
                    }
                )
            );

            pathMoverUpdateState.AddAction(
                new FsmDelegateAction(pathMoverUpdateState, null,
                    (FsmState owner) => {
                        // Polled each time this delegate runs. The state is left only when the
                        // mover reports done or failed.
                        pathMover.Update();

                        if (pathMover.IsDone) {
                            owner.SendEvent(FINISHED);
                        }

                        if (pathMover.HasFailed) {
                            owner.SendEvent(FAILED);
                        }
                    }, null
                )
            );

            done.AddAction(
                new FsmDelegateAction(done,
                    (FsmState owner) =>
                    {
                        // Subclasses get their finish hook on entering Done, before Update returns
                        // SUCCESS.
                        OnFinish();
                    }
                )
            );

            beginState.AddTransition(FINISHED, aStarSearchState);
            aStarSearchState.AddTransition(FINISHED, startPathMoverState);
            aStarSearchState.AddTransition(FAILED, failed);
            startPathMoverState.AddTransition(FINISHED, pathMoverUpdateState);
            pathMoverUpdateState.AddTransition(FINISHED, done);
            pathMoverUpdateState.AddTransition(FAILED, failed);
        }

        protected void Begin()
        {
            // Always restarts from the first state, so a new path set by SetPath takes effect on
            // the next run.
            fsm.Start(BEGIN);
        }

        public override GoapResult Start(GoapAgent agent)
        {
            base.Start(agent);

            return GoapResult.RUNNING;
        }

        public override GoapResult Update(GoapAgent agent)
        {
            fsm.Update();

            var currentState = fsm.GetCurrentState();

            if (currentState == done) {
                return GoapResult.SUCCESS;
            }
            else if (currentState == failed) {
                return GoapResult.FAILED;
            }

            return GoapResult.RUNNING;
        }

        protected PathMover PathMover {
            get {
                return pathMover;
            }
        }

        /// <summary>
        /// Targets a fixed end tile and drops any goal identifier left from an earlier run.
        /// </summary>
        protected void SetPath(Tile from, Tile to)
        {
            this.startPos = from;
            this.endPos = to;
            this.goalIdentifier = null;
        }

        /// <summary>
        /// Targets whatever tile the identifier accepts and clears any fixed end tile.
        /// </summary>
        protected void SetPathWithIdentifier(Tile from, GoalIdentifier<Tile> goalIdentifier)
        {
            this.startPos = from;
            this.endPos = null;
            this.goalIdentifier = goalIdentifier;
        }

        protected virtual void OnFinish()
        {
        }

        public override void OnFail(GoapAgent agent)
        {
            base.OnFail(agent);

            if (aStarResolution != null) {
                // Marks the search as cancelled when the planner fails this action.
                aStarResolution.MarkAsCancelled();
            }
        }
    }
}
