using System.Collections.Generic;

namespace GoapBrain
{
    /// <summary>
    /// For one condition name, the actions whose effect makes it true and those that make it
    /// false.
    /// </summary>
    internal class ConditionActionsSet
    {
        private readonly List<GoapAction> trueActions = new List<GoapAction>();
        private readonly List<GoapAction> falseActions = new List<GoapAction>();

        public void Add(bool conditionResult, GoapAction action)
        {
            Resolve(conditionResult).Add(action);
        }

        public int GetActionCount(bool conditionResult)
        {
            return Resolve(conditionResult).Count;
        }

        public GoapAction GetAction(bool conditionResult, int index)
        {
            return Resolve(conditionResult)[index];
        }

        private List<GoapAction> Resolve(bool conditionResult)
        {
            return conditionResult ? trueActions : falseActions;
        }
    }
}
