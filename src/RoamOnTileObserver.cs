/*
 * Planner observer that makes a character wander within its current tile while the planner
 * searches for a plan. When planning starts, it checks that the character stands on a resolvable
 * tile with no character slot at that position. Only then does it start the single Roam state and
 * enable updates. Update drives the state machine while that flag is set, and the end of planning
 * simply stops those updates.
 */
using Common.Query;
using Common.Fsm;

using GoapBrain;

using Game.World;

namespace Game {

    public class RoamOnTileObserver : IGoapAgentObserver {

        private readonly Character character;
        private Fsm fsm;
        private bool runBehaviour;

        #region Constants

        private const string ROAM = "Roam";
        #endregion

        #region Constructors

        public RoamOnTileObserver(Character character) {
            this.character = character;
            PrepareFsm();
        }

        private void PrepareFsm() {
            // The machine name includes the game object's name, which tells one character's
            // machine apart from another's.
            fsm = new Fsm(character.gameObject.name + ".RoamOnTileObserver");

            FsmState roam = fsm.AddState(ROAM);

            var roamAction = new RoamInCurrentTile(roam);
            roamAction.Init(character);
            roam.AddAction(roamAction);
        }

        #endregion

        #region Methods

        public void OnPlanningStarted(GoapAgent agent) {

            Tile tile = TileUtils.ResolveTile(character.WorldPosition);

            if (tile == null) {
                return;
            }

            // A non-null slot at this tile position counts as having an activity, so roaming is
            // skipped.
            IQueryRequest request = QuerySystem.Start("GetCharacterSlotAtTilePosition");
            request.AddParameter("TilePosition", tile.Position);

            CharacterSlot slot = QuerySystem.Complete<CharacterSlot>(request);

            // As long as this character is still having an activity, he's considered "Not Idling".
            if (slot != null) {
                return;
            }

            // Restarts the Roam state on each planning start, so the roam action begins afresh
            // every time.
            fsm.Start(ROAM);
            runBehaviour = true;
        }

        public void OnPlanningEnded(GoapAgent agent) {
            runBehaviour = false;
        }

        public void Update(GoapAgent agent) {

            if (!runBehaviour) {
                return;
            }

            fsm.Update();
        }

        #endregion
    }
}
