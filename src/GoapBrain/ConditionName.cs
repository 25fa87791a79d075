/*
 * Serializable holder for a condition name, a rename-mode flag and a pending new name. It only
 * stores these three fields and performs no renaming itself.
 */
using System;
using UnityEngine;

namespace GoapBrain {

    [Serializable]
    public class ConditionName {

        [SerializeField]
        private string name;
        [SerializeField]
        private bool renameMode;
        [SerializeField]
        private string newName;

        public ConditionName() {}

        public string Name { get {
            return name;
        } 
        set {
            name = value;
        }}

        public bool RenameMode { get {
            return renameMode;
        }
        set {
            renameMode = value;
        }}

        public string NewName { get {
            return newName;
        }
        set {
            newName = value;
        }}
    }
}
