/*
 * Works through an object task one tile at a time. Start collects every tile of the task's rotated
 * layout whose cell carries flag 1 and starts a state machine. That machine waits the per-tile
 * work duration while playing the Build hands animation, checks whether tiles remain, then moves
 * to the next tile's bottom centre and works again. Update ticks the machine, fails as soon as the
 * task turns invalid, and succeeds once Done is current. Work on the first tile begins wherever
 * the worker stands.
 */
using Common.Fsm;
using Common.Fsm.Action;
using Common.Math;
using Common.Utils;
using GoapBrain;

namespace Game {
    /// <summary>
    /// Action to do work on worker current task.
    /// </summary>
    [Common.Group("Game.Worker")]
    class WorkOnTask : ComponentAction<Worker> {
        private const string WORK = "Work";
        private const string FINISHED = "Finished";
        private const string YES = "Yes";
        private const string NO = "No";
        private Fsm fsm = new Fsm(NAME);
        /// <summary>
        /// Kept so Update can detect completion by comparing it with the current state.
        /// </summary>
        private FsmState done;
        private float workDurationPerTile;
        private SimpleList<Tile> workTiles = new SimpleList<Tile>();
        // The current work index on worktiles
        private int workIndex;
        private Character character;
        private const string NAME = "WorkOnTask";
        private TileItemLayout rotatedLayout = new TileItemLayout();

        /**============================================================================================================*/
        public WorkOnTask() {
            PrepareFsm();   
        }
        /**============================================================================================================*/
        private void PrepareFsm() {
            // Waiting while working
            var workState = fsm.AddState(WORK);
            // Decides if there are more work tiles for the current work task
            var hasMoreState = fsm.AddState("HasMore");
            var moveToNextState = fsm.AddState("MoveToNext");
            done = fsm.AddState("Done");
            {// WORK ACTIONS
                var wait = new TimedWaitAction(workState, "WorldTimeline", FINISHED);
                
                workState.AddAction(new FsmDelegateAction(
                    workState,
                    owner => {
                        // A duration within tolerance of zero sends FINISHED at once instead of
                        // waiting.
                        if(Comparison.TolerantEquals(workDurationPerTile, 0f)) {
                            owner.SendEvent(FINISHED);
                        }
                        wait.Init(workDurationPerTile);
                        character.PlayHandsAnimation("Build");
                    },
                    null,
                    owner => character.StopHandsAnimation()
                ));
                workState.AddAction(wait);
            }
            {// HAS MORE ACTIONS
                hasMoreState.AddAction(new FsmDelegateAction(hasMoreState, owner => {
                    // With three tiles, workIndex 1 leads to YES and the third tile, while
                    // workIndex 2 leads to NO and Done.
                    if(workIndex + 1 < workTiles.Count) {
                        owner.SendEvent(YES);
                    }
                    else {
                        owner.SendEvent(NO);
                    }
                }));
            }
            {
                
                var move = new MoveAction(moveToNextState);
                moveToNextState.AddAction(new FsmDelegateAction(moveToNextState, owner => {
                    // The index is advanced before use, and HasMore has already ensured the next
                    // index is in range.
                    workIndex++;
                    var targetTile = workTiles[workIndex];
                    // Travel time is distance over MoveSpeed; a tile 1.5 units away at the default
                    // speed of 0.5 takes 3.
                    var duration = ((targetTile.Cell.BottomCenterWorldPosition - CachedComponent.WorldPosition).magnitude / CachedComponent.MoveSpeed);
                    move.Init(
                        CachedComponent.transform, 
                        CachedComponent.WorldPosition,
                        targetTile.Cell.BottomCenterWorldPosition,
                        duration,
                        FINISHED);
                }));
                moveToNextState.AddAction(move);
            }
            // Work, HasMore and MoveToNext form a loop that leaves only through NO into Done,
            // which has no actions.
            workState.AddTransition(FINISHED, hasMoreState);
            hasMoreState.AddTransition(YES, moveToNextState);
            hasMoreState.AddTransition(NO, done);
            moveToNextState.AddTransition(FINISHED, workState);
        }
        /**============================================================================================================*/
        public override GoapResult Start(GoapAgent agent) {
            base.Start(agent);
            // Only OBJECT tasks are handled; any other type fails immediately.
            if(CachedComponent.CurrentTask.TaskType != TaskType.OBJECT) {
                return GoapResult.FAILED;
            }
            // Cached once; if Start fails before this point, character stays null, which OnFail
            // checks.
            if(character == null) {
                character = agent.GetComponent<Character>();
            }
            // The duration is sampled once here, so changes during the task apply only on the next
            // Start.
            workDurationPerTile = CachedComponent.WorkDurationOnCurrentTask;
            var objectData = CachedComponent.CurrentTask.ObjectData;
            if(objectData == null) {
                UnityEngine.Debug.LogError("No object data: " + CachedComponent.CurrentTask.TaskType.Description, agent.gameObject);
                return GoapResult.FAILED;
            }
            ResolveWorkTiles();
            if(workTiles.Count == 0) {
                return GoapResult.FAILED;
            }
            workIndex = 0;
            fsm.Start(WORK);
            return GoapResult.RUNNING;
        }
        /**============================================================================================================*/
        private void ResolveWorkTiles() {
            workTiles.Clear();
            var grid = TileUtils.ResolveTileGrid();
            var objectData = CachedComponent.CurrentTask.ObjectData;
            // The reused rotatedLayout is filled from the task's orientation and tile data, so its
            // width and height are those after rotation.
            ObjectOrientation.ResolveRotatedLayout(objectData.Orientation, objectData.TileData, rotatedLayout);
            var pos = objectData.MinPos;
            for(var x = 0; x < rotatedLayout.Width; x++) {
                // Columns are visited left to right and each bottom to top, so a full 2×2 layout
                // yields offsets (0,0), (0,1), (1,0), (1,1) from MinPos.
                for(var y = 0; y < rotatedLayout.Height; y++) {
                    if(rotatedLayout.ContainsFlag(x, y, 1)) {
                        var tile = grid.GetTile(pos.x + x, pos.y + y);
                        workTiles.Add(tile);
                    }
                }
            }
        }
        /**============================================================================================================*/
        public override GoapResult Update(GoapAgent agent) {
            // The machine is ticked before the validity check, so it still advances on the frame
            // the task becomes invalid.
            fsm.Update();
            if(!CachedComponent.CurrentTask.IsValid) {
                return GoapResult.FAILED;
            }
            if(fsm.GetCurrentState() == done) {
                return GoapResult.SUCCESS;
            }
            return GoapResult.RUNNING;
        }
        /**============================================================================================================*/
        public override void OnFail(GoapAgent agent) {
            // Failure can stop the action mid-work, so the hands animation started in the Work
            // state is stopped here too.
            if(character != null) {
                character.StopHandsAnimation();
            }
        }
    }
}
