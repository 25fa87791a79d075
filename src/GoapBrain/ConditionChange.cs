/*
 * Immutable record of one condition switching value: it holds the condition's name with its value
 * before and after. Every field is readonly and is set only in the constructor.
 */
using JalnoRix.AStar;
using UnityEngine;

namespace GoapBrain {
    class ConditionChange {

        private readonly string name;
        private readonly bool previousValue;
        private readonly bool updatedValue;

        public ConditionChange(string name, bool previousValue, bool updatedValue) {
            this.name = name;
            this.previousValue = previousValue;
            this.updatedValue = updatedValue;
        }
        
        public string Name { get {
            return name;
        } }

        public bool PreviousValue { get {
            return previousValue;
        }
        }

        public bool UpdatedValue { get {
            return updatedValue;
        }
        }
    }
}
