/*
 * Long-running planner action for a character already marked as sleeping. It sets the orientation
 * to DOWN, shows closed eyes, hides the shadow and shows a sleep thought bubble, then counts down
 * the sleep duration on the world timeline. Progress is written back to CharacterNeeds each tick
 * so an interrupted sleep resumes from the stored time. While waiting, the bubble is shown again
 * after random intervals of 8 to 12. When the countdown elapses, sleeping ends and the visuals are
 * restored.
 */
using System;
using UnityEngine;

using GoapBrain;
using Common;

namespace Game {

    [Common.Group("Game.CharacterNeeds")]
    public class Sleep : ComponentAction<CharacterNeeds> {

        #region Fields
        private const string SLEEP = "Sleep";

        private Character character;
        private CharacterView characterView;
        private TaskDoer taskDoer;
        private ThoughtBubbleHandler thoughtBubble;

        private CountdownTimer timer;
        private CountdownTimer thoughtTimer;
        #endregion

        #region Constructors
        public Sleep() {

        }
        #endregion

        #region Methods

        public override GoapResult Start(GoapAgent agent) {

            base.Start(agent);

            // Sleep is carried out only when CharacterNeeds already reports sleeping; otherwise
            // the action fails before touching any component.
            if (!CachedComponent.Sleeping) {
                return GoapResult.FAILED;
            }

            if (character == null) {
                character = agent.GetComponent<Character>();
            }

            character.Orientation = ObjectOrientation.DOWN;
            character.HideShadow();

            if (characterView == null) {
                characterView = agent.GetComponent<CharacterView>();
            }

            characterView.ShowClosedEyes();

            if (taskDoer == null) {
                taskDoer = agent.GetComponent<TaskDoer>();
            }

            taskDoer.UnmarkAsCarrying();

            if (thoughtBubble == null) {
                thoughtBubble = agent.GetComponent<ThoughtBubbleHandler>();
            }

            thoughtBubble.Show(SLEEP);

            if (timer == null) {
                // The timer is constructed once with 1, and Reset supplies the actual sleep
                // duration on every start.
                timer = new CountdownTimer(1f, "WorldTimeline");
            }

            timer.Reset(this.CachedComponent.SleepDuration);
            // Example: a duration of 8 with 3 already polled leaves 5 to run.
            timer.SetPolledTime(CachedComponent.SleepPolledTime);

            if (thoughtTimer == null) {
                thoughtTimer = new CountdownTimer(1f, "WorldTimeline");
            }

            ResetThoughtTimer();

            return GoapResult.RUNNING;
        }

        private void ResetThoughtTimer() {
            thoughtTimer.Reset(UnityEngine.Random.Range(8f, 12f));
        }

        public override GoapResult Update(GoapAgent agent) {

            timer.Update();

            if (timer.HasElapsed()) {

                CachedComponent.EndSleeping();
                // Restores normal movement speed together with the visuals that Start changed.
                character.MoveSpeedMultiplier = 1f;
                characterView.ShowOpenedEyes();
                thoughtBubble.Hide();
                character.ShowShadow();

                return GoapResult.SUCCESS;
            }

            // Saved on each running tick so a later sleep can resume from this point.
            CachedComponent.SleepPolledTime = timer.GetPolledTime();

            thoughtTimer.Update();

            if (thoughtTimer.HasElapsed()) {
                thoughtBubble.Show(SLEEP);
                ResetThoughtTimer();
            }

            return GoapResult.RUNNING;
        }
        #endregion
    }
}
