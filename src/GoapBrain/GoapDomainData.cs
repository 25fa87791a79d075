using System;
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace GoapBrain
{
    /// <summary>
    /// Inspector data of a domain: the resolver of each condition, the actions and the variables
    /// they share. GoapDomain builds its resolvers and actions from it once, before its first
    /// planning pass.
    /// </summary>
    [Serializable]
    public class GoapDomainData
    {
        [SerializeField]
        private List<ConditionResolverData> conditionResolvers = new List<ConditionResolverData>();
        [SerializeField]
        private List<GoapActionData> actions = new List<GoapActionData>();
        [SerializeField]
        private NamedValueLibrary variables = new NamedValueLibrary();

        public List<ConditionResolverData> ConditionResolvers => conditionResolvers;

        public List<GoapActionData> Actions => actions;

        /// <summary>
        /// Values shared by the domain's atom actions and resolvers: a property named like one of
        /// them reads and writes that value, so one step's output is another's input.
        /// </summary>
        public NamedValueLibrary Variables => variables;
    }

    /// <summary>
    /// Inspector data of one action; each atom action is a class name with its named values.
    /// </summary>
    [Serializable]
    public class GoapActionData
    {
        [SerializeField]
        private string name;
        [SerializeField]
        private float cost = 1.0f;
        [SerializeField]
        private bool cancellable = true;
        [SerializeField]
        private List<Condition> preconditions = new List<Condition>();
        [SerializeField]
        private List<Condition> effects = new List<Condition>();
        [SerializeField]
        private List<ClassData> atomActions = new List<ClassData>();

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public float Cost
        {
            get { return cost; }
            set { cost = value; }
        }

        public bool Cancellable
        {
            get { return cancellable; }
            set { cancellable = value; }
        }

        public List<Condition> Preconditions => preconditions;

        public List<Condition> Effects => effects;

        public List<ClassData> AtomActions => atomActions;
    }
}
