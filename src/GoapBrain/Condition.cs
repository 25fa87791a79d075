/*
 * A serializable name and bool value pair describing one condition, plus an internal A* node
 * handle that links the condition to a search node.
 */
using System;
using JalnoRix.AStar;
using UnityEngine;

namespace GoapBrain {

    [Serializable]
    public class Condition {

        [SerializeField]
        private string name;
        [SerializeField]
        private bool value;

        /// <summary>
        /// Not serialized, because only name and value carry SerializeField, so after Unity reloads
        /// the object the handle is null until it is set again.
        /// </summary>
        private NodeHandle<Condition> handle;

        public Condition() {}

        public Condition(string name, bool value) {
            this.name = name;
            this.value = value;
        }

        public string Name { get {
            return name;
        } 
        set {
            name = value;
        }}

        public bool Value { get {
            return value;
        }
        set {
            this.value = value;
        }}

        internal NodeHandle<Condition> Handle { get {
            return handle;
        }
        set {
            handle = value;
        }}
    }
}
