/*
 * Base consideration holding a rank, bonus and multiplier that subclasses set after calling the
 * base ComputeUtilities.
 */
using Common;
using UnityEngine;

namespace UtilityBrain {
    public abstract class ConsiderationAdapter : IConsideration {

        public virtual int Rank {
            get => rank;
            protected set => rank = value;
        }


        public virtual float Bonus {
            get => bonus;
            protected set => bonus = value;
        }


        public virtual float Multiplier {
            get => multiplier;
            protected set => multiplier = value;
        }


        private int rank;
        private float bonus;
        private float multiplier;


        public ConsiderationAdapter() { }


        /// <summary>
        /// Resets to neutral values before each computation: int.MinValue loses any max-rank
        /// comparison, bonus 0 adds nothing and multiplier 1 scales nothing.
        /// </summary>
        public virtual void ComputeUtilities(GameObject subject, Option option) {
            rank = int.MinValue;
            bonus = 0.0f;
            multiplier = 1.0f;
        }
    }
}
