using System.Collections.Generic;

namespace GoapBrain
{
    /// <summary>
    /// A planner action: it turns its effects true or false when its preconditions hold, at its
    /// cost, by running its atom actions in order.
    /// </summary>
    public class GoapAction
    {
        private readonly string name;
        private readonly List<Condition> preconditions = new List<Condition>();
        private readonly List<Condition> effects = new List<Condition>();
        private readonly List<GoapAtomAction> atomActions = new List<GoapAtomAction>();

        private float cost = 1.0f;
        private bool cancellable = true;
        private bool executable = true;

        public GoapAction(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// The action's name.
        /// </summary>
        public string Name => name;

        /// <summary>
        /// The planner's distance for this action; cheaper chains are preferred.
        /// </summary>
        public float Cost
        {
            get { return cost; }
            set { cost = value; }
        }

        /// <summary>
        /// Whether a replan may interrupt the action while it runs.
        /// </summary>
        public bool Cancellable
        {
            get { return cancellable; }
            set { cancellable = value; }
        }

        /// <summary>
        /// Adds a condition that must hold before the action runs.
        /// </summary>
        public void AddPrecondition(string conditionName, bool value)
        {
            preconditions.Add(new Condition(conditionName, value));
        }

        /// <summary>
        /// Adds a condition that holds once the action has run.
        /// </summary>
        public void AddEffect(string conditionName, bool value)
        {
            effects.Add(new Condition(conditionName, value));
        }

        /// <summary>
        /// Appends a step; steps run in the order they are added.
        /// </summary>
        public void AddAtomAction(GoapAtomAction atomAction)
        {
            atomActions.Add(atomAction);
        }

        public int PreconditionCount => preconditions.Count;

        public Condition GetPreconditionAt(int index)
        {
            return preconditions[index];
        }

        public int EffectCount => effects.Count;

        public Condition GetEffectAt(int index)
        {
            return effects[index];
        }

        public int AtomActionCount => atomActions.Count;

        public GoapAtomAction GetAtomActionAt(int index)
        {
            return atomActions[index];
        }

        /// <summary>
        /// False for the current planning pass when a precondition that no action of the domain
        /// produces does not hold, so the planner never chains through the action.
        /// </summary>
        public bool CanExecute()
        {
            return executable;
        }

        internal bool Executable
        {
            set { executable = value; }
        }

        /// <summary>
        /// Whether the action needs the condition with this value.
        /// </summary>
        internal bool HasPrecondition(Condition condition)
        {
            for (int i = 0; i < preconditions.Count; ++i)
            {
                if (preconditions[i].Name == condition.Name && preconditions[i].Value == condition.Value)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
