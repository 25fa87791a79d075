using System.Collections.Generic;

namespace GoapBrain
{
    /// <summary>
    /// The result of planning: the actions to run, first to last.
    /// </summary>
    public class GoapActionPlan
    {
        private readonly List<GoapAction> actions = new List<GoapAction>();

        public int ActionCount => actions.Count;

        public GoapAction GetActionAt(int index)
        {
            return actions[index];
        }

        internal void Add(GoapAction action)
        {
            actions.Add(action);
        }

        internal void Clear()
        {
            actions.Clear();
        }
    }
}
