/*
 * Walks breadth-first from an agent's goals and fallback goals back through the preconditions of
 * each action listed for a condition. It collects the names of the conditions the agent may need
 * to check. Start seeds the queue with the goals. Each Update handles one unchecked condition: it
 * asks the preconditions pool to evaluate it, then enqueues the preconditions of its actions.
 * Callers repeat Update until IsDone, then read RequiredConditions, and call Clear before reusing
 * the resolver.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using UnityEngine;

namespace GoapBrain
{
    internal class RequiredConditionsResolver
    {
        private readonly PreconditionsPool preconditionsPool;
        private readonly Dictionary<string, ConditionActionsSet> conditionActionSetMap;

        private GoapAgent agent;
        /// <summary>
        /// Names already handled, so a condition shared by several actions is evaluated once per
        /// run.
        /// </summary>
        private HashSet<string> checkedConditions = new HashSet<string>();
        private Queue<Condition> pendingQueue = new Queue<Condition>();

        public RequiredConditionsResolver(PreconditionsPool preconditionsPool,
            Dictionary<string, ConditionActionsSet> conditionActionSetMap)
        {
            this.preconditionsPool = preconditionsPool;
            this.conditionActionSetMap = conditionActionSetMap;
        }

        public void Clear()
        {
            checkedConditions.Clear();
            pendingQueue.Clear();
        }

        /// <summary>
        /// Start does not reset earlier state, so call Clear first when reusing the resolver.
        /// </summary>
        public void Start(GoapAgent agent)
        {
            this.agent = agent;

            for (int i = 0; i < agent.GoalCount; ++i)
            {
                pendingQueue.Enqueue(agent.GetGoalAt(i));
            }

            for (int j = 0; j < agent.FallbackGoalCount; ++j)
            {
                pendingQueue.Enqueue(agent.GetFallbackGoalAt(j));
            }
        }

        public void Update()
        {
            Condition condition = ResolveNextPendingCondition();
            if (condition == null)
            {
                return;
            }

            // The result of IsMet is not kept here; only the name is recorded as checked.
            preconditionsPool.IsMet(agent, condition.Name);
            checkedConditions.Add(condition.Name);

            ConditionActionsSet actionsSet = conditionActionSetMap.Find(condition.Name);
            if (actionsSet == null)
            {
                return;
            }

            // Follows the actions listed under both the true and the false result of the
            // condition.
            EnqueueConditions(actionsSet, true);
            EnqueueConditions(actionsSet, false);
        }

        private void EnqueueConditions(ConditionActionsSet actionsSet, bool conditionResult)
        {
            int n = actionsSet.GetActionCount(conditionResult);
            for (int i = 0; i < n; ++i)
            {
                GoapAction action = actionsSet.GetAction(conditionResult, i);
                EnqueueConditions(action);
            }
        }

        private void EnqueueConditions(GoapAction action)
        {
            int n = action.PreconditionCount;
            for (int i = 0; i < n; ++i)
            {
                Condition condition = action.GetPreconditionAt(i);
                pendingQueue.Enqueue(condition);
            }
        }

        private Condition ResolveNextPendingCondition()
        {
            while (pendingQueue.Count > 0)
            {
                Condition condition = pendingQueue.Dequeue();
                // Repeats are dropped when dequeued, not when enqueued, so the queue may hold the
                // same name several times.
                if (checkedConditions.Contains(condition.Name))
                {
                    continue;
                }

                return condition;
            }

            return null;
        }

        public bool IsDone => pendingQueue.Count == 0;

        public string[] RequiredConditions => checkedConditions.ToArray();
    }
}
