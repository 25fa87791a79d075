/*
 * One row of an evaluation table. It holds a grade string, an inclusive integer range and a
 * prestige value.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class EvaluationTableEntry
    {
        [SerializeField] private string evaluation = default;
        [SerializeField] private int rangeMin = default;
        [SerializeField] private int rangeMax = default;
        [SerializeField] private int prestige = default;
        
        //

        public bool IsInRange(int value)
        {
            // Both bounds are inclusive. With a minimum of 75 and a maximum of 100, both 75 and
            // 100 match.
            return rangeMin <= value && value <= rangeMax;
        }

        //

        public int RangeMin     { get { return rangeMin; } }
        public int RangeMax     { get { return rangeMax; } }
        public string Evaluation { get { return evaluation; } }
        public int Prestige     { get { return prestige; } }
    }
}
