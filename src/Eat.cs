/*
 * Timed planner action that makes the character eat by setting its Food need's rate of change
 * while a hands animation plays. Start refuses when Food is already 50 or above; otherwise it sets
 * the rate and marks CharacterNeeds as eating. Update runs the countdown until it elapses or Food
 * reaches 100. Time already spent is stored on CharacterNeeds so an interrupted meal resumes where
 * it stopped, and both success and failure restore the normal rate and clear the eating flags.
 */
using UnityEngine;

using GoapBrain;
using Common;

namespace Game {

    [Common.Group("Game.CharacterNeeds")]
    class Eat : ComponentAction<CharacterNeeds> {

        #region Fields
        private CountdownTimer timer;
        private Need need;
        private Character character;
        /// <summary>
        /// Lets OnFail stop the animation only when Start got far enough to play it.
        /// </summary>
        private bool playedEatingAnimation;
        #endregion

        #region Inputs
        public NamedString timeReferenceName {
            get; set;
        }

        public NamedFloat duration {
            get; set;
        }

        /// <summary>
        /// How fast will the character prefers to eat.
        /// </summary>
        public NamedFloat rateOfChange {
            get; set;
        }
        #endregion

        #region Constructors
        public Eat() {

        }
        #endregion

        #region Methods

        public override GoapResult Start(GoapAgent agent) {

            base.Start(agent);

            Cache();

            playedEatingAnimation = false;

            // Abort eating if not necessary.
            if (need.Value >= 50f) {
                return GoapResult.FAILED;
            }

            // The timer is created once and then reset on each run, so the duration is read on
            // every start but the time reference name only on the first.
            if (this.timer == null) {
                this.timer = new CountdownTimer(this.duration.Value, this.timeReferenceName.Value);
            }

            this.timer.Reset(this.duration.Value);

            CachedComponent.Eating = true;
            // A positive stored time means an earlier meal was interrupted; seeding it shortens
            // the remaining countdown by that amount.
            if (CachedComponent.EatingPolledTime > 0f) {
                this.timer.SetPolledTime(CachedComponent.EatingPolledTime);
            }

            need.RateOfChange = this.rateOfChange.Value;

            character.PlayHandsAnimation("Eat");
            playedEatingAnimation = true;

            return GoapResult.RUNNING;
        }

        private void Cache() {

            if (need == null) {
                need = this.CachedComponent.GetNeed("Food");
            }

            if (character == null) {
                character = this.CachedComponent.GetComponent<Character>();
            }
        }

        public override GoapResult Update(GoapAgent agent) {

            this.timer.Update();

            // Saved on every tick so that progress survives if the action fails before finishing.
            this.CachedComponent.EatingPolledTime = this.timer.GetPolledTime();

            // Either condition ends the meal: with a duration of 10, Food reaching 100 (within
            // tolerance) at 7 finishes it early.
            if (this.timer.HasElapsed() || Comparison.TolerantGreaterThanOrEquals(need.Value, 100f)) {

                ResetEatingStates();
                character.StopHandsAnimation();

                return GoapResult.SUCCESS;
            }

            return GoapResult.RUNNING;
        }

        public override void OnFail(GoapAgent agent) {

            base.OnFail(agent);

            ResetEatingStates();

            if (playedEatingAnimation) {
                character.StopHandsAnimation();
                playedEatingAnimation = false;
            }
        }

        private void ResetEatingStates() {

            // Cache is called again because OnFail can run without Start having cached the need
            // and character.
            Cache();

            need.ResetRateOfChange();
            CachedComponent.Eating = false;
            CachedComponent.EatingPolledTime = 0f;
        }
        #endregion
    }
}
