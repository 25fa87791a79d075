/*
 * Reusable decision option carrying ids, optional keyed parameters and the utility values a
 * ConsiderationSet writes into it. UtilityBrain ranks options by MaxRank and then by Weight.
 */
using System.Collections.Generic;

namespace UtilityBrain {
    /// <summary>
    /// Decision option.
    /// </summary>
    public class Option {

        public string Id => id;
        public string ConsiderationSetId => considerationSetId;


        /// <summary>
        /// Rank, the higher the better
        /// </summary>
        public int MaxRank { get => maxRank; }
        /// <summary>
        /// Bonus to be added
        /// </summary>
        public float TotalBonus { get => totalBonus; }
        /// <summary>
        /// Multiplier to be multiplied
        /// </summary>
        public float FinalMultiplier { get => finalMultiplier; }


        /// <summary>
        /// The bonus scaled by the multiplier: a total bonus of 3 and a multiplier of 0.5 give 1.5.
        /// With no bonus the weight is 0 whatever the multiplier.
        /// </summary>
        public float Weight { get => TotalBonus * FinalMultiplier; }


        private string id;
        private string considerationSetId;
        private Dictionary<string, object> parameters;

        /*
         * For utility consideration
         */
        private int maxRank;
        private float totalBonus;
        private float finalMultiplier;


        public Option() {
        }


        /// <summary>
        /// Parameters are cleared because options come back from a pool. Utility values are not
        /// reset here; they are overwritten at the next scoring.
        /// </summary>
        public void Init(string id, string considerationSetId) {
            this.id = id;
            this.considerationSetId = considerationSetId;
            if (parameters != null) {
                parameters.Clear();
            }
        }


        public void AddParameter(string key, object value) {
            if (parameters == null) {
                parameters = new Dictionary<string, object>();
            }

            // Indexer assignment overwrites an existing key instead of throwing.
            parameters[key] = value;
        }


        public object GetParameter(string key) {
            // Throws KeyNotFoundException for an unknown key. It also needs at least one
            // AddParameter call first, as the dictionary is created lazily.
            return parameters[key];
        }


        public void ClearParameters() {
            if (parameters != null) {
                parameters.Clear();
            }
        }


        public void SetUtilityValues(int rank, float bonus, float multiplier) {
            this.maxRank = rank;
            this.totalBonus = bonus;
            this.finalMultiplier = multiplier;
        }

    }
}
