/*
 * Chooses among options by scoring each one with the consideration set named by its id.
 * ProcessOptions runs every option through its set and keeps those with a positive final
 * multiplier. The kept list then feeds weighted random choice, sorting, indexed access or a
 * best-option scan, so ProcessOptions must run before those. Options come from a pool shared by
 * all instances and go back to it on ClearOptions.
 */
using System.Collections.Generic;
using Common;
using Common.Utils;
using UnityEngine;

namespace UtilityBrain {
    /// <summary>
    /// Represents a collection of {@link ConsiderationSet}s.
    /// </summary>
    public class UtilityBrain {

        /// <summary>
        /// Static, so options recycled by one brain may be handed to another.
        /// </summary>
        private static readonly Pool<Option> OPTION_POOL = new Pool<Option>();

        private SimpleList<Option> options;
        private Dictionary<string, ConsiderationSet> considerationSetMap;

        private List<Option> consideredOptions = new List<Option>();
        private Roulette<Option> roulette = new Roulette<Option>();

        private int maxRank;


        public UtilityBrain() {
            this.options = new SimpleList<Option>();
            this.considerationSetMap = new Dictionary<string, ConsiderationSet>();
        }


        public Option AddOption(string optionId, string considerationSetId) {
            var option = NewOption(optionId, considerationSetId);
            this.options.Add(option);
            return option;
        }


        public void ClearOptions() {
            for (int i = 0; i < options.Count; ++i) {
                // Parameters are cleared before recycling so that a reused option does not carry
                // them over.
                options[i].ClearParameters();
                RecycleOption(options[i]);
            }
            options.Clear();
        }


        private static Option NewOption(string optionId, string considerationSetId) {
            var option = OPTION_POOL.Request();
            option.Init(optionId, considerationSetId);
            return option;
        }


        private static void RecycleOption(Option option) {
            OPTION_POOL.Recycle(option);
        }


        public ConsiderationSet AddConsiderationSet(string considerationSetId) {
            var considerationSet = new ConsiderationSet(considerationSetId);
            // A set added under an existing id replaces the earlier one.
            this.considerationSetMap[considerationSet.Id] = considerationSet;
            return considerationSet;
        }


        public Option ResolveOptionByWeightedRandom(GameObject subject) {
            ProcessOptions(subject);
            return SelectOptionByWeightedRandom();
        }


        public void ProcessOptions(GameObject subject) {
            AssignOptionScores(subject);
            ResolveConsideredOptions();
        }


        /// <summary>
        /// Orders the kept options by DescendingOrderComparison. List.Sort is not stable, so equal
        /// options may change places.
        /// </summary>
        public void Sort() {
            consideredOptions.Sort(DescendingOrderComparison);
        }


        public int ConsideredOptionsCount { get => consideredOptions.Count; }


        public Option GetConsideredOptionAt(int index) {
            return consideredOptions[index];
        }


        // Max -> Min
        private static int DescendingOrderComparison(Option a, Option b) {
            // Rank decides first and weight only breaks rank ties: rank 2 with weight 1 comes
            // before rank 1 with weight 10.
            if (a.MaxRank > b.MaxRank) {
                return -1;
            }

            if (a.MaxRank < b.MaxRank) {
                return 1;
            }

            if (a.Weight > b.Weight) {
                return -1;
            }

            if (a.Weight < b.Weight) {
                return 1;
            }

            return 0;
        }


        public Option GetBestOption() {
            if (ConsideredOptionsCount == 0) {
                return null;
            }
            Option bestOption = consideredOptions[0];

            /*
             * Iterate every option
             * Find the best one
             */
            for (int i = 1; i < consideredOptions.Count; ++i) {
                var option = consideredOptions[i];
                // Only a strictly better option replaces the current one, so ties keep the
                // earliest kept option.
                if (DescendingOrderComparison(option, bestOption) < 0) {
                    bestOption = option;
                }
            }

            return bestOption;
        }


        private void AssignOptionScores(GameObject subject) {
            // maxRank collects the highest rank seen across all options in this pass.
            maxRank = int.MinValue;

            /*
             * Iterate every option
             * Compute utility values for each option
             */
            for (int i = 0; i < options.Count; ++i) {
                var option = options[i];
                ConsiderationSet considerationSet = null;
                Assertion.Assert(considerationSetMap.TryGetValue(option.ConsiderationSetId, out considerationSet));
                // The set is looked up by the option's stored id and writes rank, bonus and
                // multiplier into the option.
                considerationSet.AssignUtilityValues(subject, option);

                if (option.MaxRank > maxRank) {
                    maxRank = option.MaxRank;
                }
            }
        }


        private void ResolveConsideredOptions() {
            consideredOptions.Clear();

            /*
             * Iterate every option
             * Remember the options which multipliers are not zero
             */
            int n = options.Count;
            for (int i = 0; i < n; ++i) {
                var option = options[i];
                // Zero and negative multipliers both drop the option from consideration.
                if (option.FinalMultiplier > 0.0f) {
                    consideredOptions.Add(option);
                }
            }
        }


        private Option SelectOptionByWeightedRandom() {
            float totalWeights = GetTotalWeights();
            roulette.Clear();

            /*
             * Iterate considered options
             * Add options to roulette
             */
            int n = consideredOptions.Count;
            for (int i = 0; i < n; ++i) {
                var option = consideredOptions[i];
                // Each option's share is its weight over the total, so weights 1 and 3 become 0.25
                // and 0.75. Rank plays no part in this selection.
                roulette.Add(option, option.Weight / totalWeights);
            }

            return roulette.SelectRandom();
        }


        private float GetTotalWeights() {
            float sum = 0.0f;

            /*
             * Iterate considered options
             * Add weights
             */
            int n = consideredOptions.Count;
            for (int i = 0; i < n; ++i) {
                sum += consideredOptions[i].Weight;
            }

            return sum;
        }
    }
}
