/*
 * Holds a saved dirt amount for one dirt object, which the DirtValue setter keeps between 0 and
 * MAX_DIRT_VALUE, and the janitor currently assigned to clean it. The level constants are
 * thresholds that other code compares against.
 */
using Common;
using UnityEngine;

namespace Game
{
    public class DirtData : ObjectDataClassAdapter
    {
        public DirtData()
        {
            dirtValue = 0;
        }

        public DirtData(ObjectData objectData)
        {
            Assertion.AssertNotNull(objectData);
            ObjectData = objectData;
        }

        [Persist]
        public int DirtValue
        {
            get { return dirtValue; }
            // Setting 120 stores 100; setting -5 stores 0.
            set { dirtValue = Mathf.Clamp(value, 0, MAX_DIRT_VALUE); }
        }

        internal Janitor Cleaner
        {
            get { return cleaner; }
            set { cleaner = value; }
        }

        public bool HasCleaner
        {
            get { return cleaner != null; }
        }

        public void AddValue(int value)
        {
            dirtValue += value;
        }

        private int dirtValue;
        private Janitor cleaner;

        public const int WALK_MODIFIER = 1;
        public const int ACTION_MODIFIER = 15;
        /// <summary>
        /// Dirt at or above DIRT_LEVEL1 counts as needing cleaning in the manager and in the goal
        /// checks.
        /// </summary>
        public const int DIRT_LEVEL1 = 26;
        public const int DIRT_LEVEL2 = 51;
        public const int DIRT_LEVEL3 = 76;
        public const int MAX_DIRT_VALUE = 100;
    }
}
