/*
 * Serializable pairing of a condition name with ClassData for the resolver that answers it; the
 * ResolverClass property exposes the field named resolver.
 */
using Common;
using System;
using UnityEngine;

namespace GoapBrain {

    [Serializable]
    public class ConditionResolverData {

        [SerializeField]
        private string conditionName;
        [SerializeField]
        private ClassData resolver;

        public ConditionResolverData() {}

        public string ConditionName { get {
            return conditionName;
        } 
        set {
            conditionName = value;
        }}

        public ClassData ResolverClass { get {
            return resolver;
        }
        set {
            resolver = value;
        }}
    }
}
