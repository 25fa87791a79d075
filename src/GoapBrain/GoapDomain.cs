using System;
using System.Collections.Generic;
using Common;
using JalnoRix.AStar;
using UnityEngine;

namespace GoapBrain
{
    /// <summary>
    /// The actions and condition resolvers one agent plans with. The planner searches backwards
    /// from a goal with A* over conditions: each action links every effect to each of its
    /// preconditions (or, without preconditions, to a node that always ends the search), and the
    /// search ends at a condition that already holds. Preconditions off the found chain are
    /// planned the same way before their action.
    /// </summary>
    public class GoapDomain : MonoBehaviour, GoalIdentifier<Condition>
    {
        [SerializeField]
        private GoapDomainData data = new GoapDomainData();

        private readonly List<GoapAction> actions = new List<GoapAction>();
        private readonly PreconditionsPool preconditionsPool = new PreconditionsPool();
        private readonly Dictionary<string, ConditionActionsSet> conditionActionsMap = new Dictionary<string, ConditionActionsSet>();
        private readonly Dictionary<(string, bool), Condition> nodes = new Dictionary<(string, bool), Condition>();
        private readonly AStarPath<Condition> path = new AStarPath<Condition>();

        // The effects of the actions planned so far, oldest first.
        private readonly List<ConditionChange> changes = new List<ConditionChange>();

        private AStar<Condition> graph;
        private Condition noPreconditions;
        private bool dataLoaded;
        private GoapAgent planningAgent;

        /// <summary>
        /// The inspector data the domain builds its actions and resolvers from.
        /// </summary>
        public GoapDomainData Data => data;

        public void AddAction(GoapAction action)
        {
            actions.Add(action);
            graph = null;
        }

        /// <summary>
        /// Sets the resolver that tells whether the named condition holds for the agent.
        /// </summary>
        public void AddConditionResolver(string conditionName, ConditionResolver resolver)
        {
            preconditionsPool.Add(conditionName, resolver);
        }

        internal PreconditionsPool PreconditionsPool => preconditionsPool;

        internal Dictionary<string, ConditionActionsSet> ConditionActionsMap => conditionActionsMap;

        /// <summary>
        /// Builds the data's resolvers and actions once, and the condition graph whenever an
        /// action was added since.
        /// </summary>
        internal void Prepare()
        {
            if (!dataLoaded)
            {
                dataLoaded = true;
                LoadData();
            }

            if (graph != null)
            {
                return;
            }

            graph = new AStar<Condition>();
            nodes.Clear();
            conditionActionsMap.Clear();
            noPreconditions = new Condition();
            noPreconditions.Handle = graph.Add(noPreconditions);

            for (int i = 0; i < actions.Count; ++i)
            {
                GoapAction action = actions[i];
                for (int j = 0; j < action.EffectCount; ++j)
                {
                    Condition effect = action.GetEffectAt(j);
                    ConditionActionsSet actionsSet = conditionActionsMap.Find(effect.Name);
                    if (actionsSet == null)
                    {
                        actionsSet = new ConditionActionsSet();
                        conditionActionsMap.Add(effect.Name, actionsSet);
                    }
                    actionsSet.Add(effect.Value, action);

                    NodeHandle<Condition> from = ResolveNode(effect).Handle;
                    if (action.PreconditionCount == 0)
                    {
                        from.AddPath(noPreconditions.Handle, new ActionLink(action));
                    }
                    for (int k = 0; k < action.PreconditionCount; ++k)
                    {
                        from.AddPath(ResolveNode(action.GetPreconditionAt(k)).Handle, new ActionLink(action));
                    }
                }
            }
        }

        private Condition ResolveNode(Condition condition)
        {
            Condition node;
            if (!nodes.TryGetValue((condition.Name, condition.Value), out node))
            {
                node = new Condition(condition.Name, condition.Value);
                node.Handle = graph.Add(node);
                nodes.Add((condition.Name, condition.Value), node);
            }
            return node;
        }

        private void LoadData()
        {
            for (int i = 0; i < data.ConditionResolvers.Count; ++i)
            {
                ConditionResolverData resolverData = data.ConditionResolvers[i];
                preconditionsPool.Add(resolverData.ConditionName, Create<ConditionResolver>(resolverData.ResolverClass));
            }

            for (int i = 0; i < data.Actions.Count; ++i)
            {
                GoapActionData actionData = data.Actions[i];
                GoapAction action = new GoapAction(actionData.Name);
                action.Cost = actionData.Cost;
                action.Cancellable = actionData.Cancellable;
                foreach (Condition precondition in actionData.Preconditions)
                {
                    action.AddPrecondition(precondition.Name, precondition.Value);
                }
                foreach (Condition effect in actionData.Effects)
                {
                    action.AddEffect(effect.Name, effect.Value);
                }
                foreach (ClassData atomActionData in actionData.AtomActions)
                {
                    action.AddAtomAction(Create<GoapAtomAction>(atomActionData));
                }
                AddAction(action);
            }
        }

        /// <summary>
        /// Creates the class named by ClassName through its no-argument constructor, then fills
        /// its properties from the stored variables.
        /// </summary>
        private T Create<T>(ClassData classData)
        {
            Type type = TypeUtils.GetType(classData.ClassName);
            Assertion.AssertNotNull(type, classData.ClassName);
            T instance = (T) TypeUtils.ResolveEmptyConstructor(type).Invoke(TypeUtils.EMPTY_PARAMETERS);
            NamedValueUtils.InjectNamedProperties(data.Variables, classData.Variables, type, instance);
            return instance;
        }

        /// <summary>
        /// Fills the plan with actions that make every goal hold, in order; false, with the plan
        /// cleared, when one cannot be reached. Goals that already hold need no action.
        /// </summary>
        internal bool Plan(GoapAgent agent, List<Condition> goals, GoapActionPlan plan)
        {
            planningAgent = agent;
            changes.Clear();
            plan.Clear();

            // An action whose precondition neither holds nor is made by any action can never run.
            for (int i = 0; i < actions.Count; ++i)
            {
                GoapAction action = actions[i];
                bool executable = true;
                for (int j = 0; j < action.PreconditionCount; ++j)
                {
                    Condition precondition = action.GetPreconditionAt(j);
                    ConditionActionsSet producers = conditionActionsMap.Find(precondition.Name);
                    executable &= IsMet(precondition) || (producers != null && producers.GetActionCount(precondition.Value) > 0);
                }
                action.Executable = executable;
            }

            for (int i = 0; i < goals.Count; ++i)
            {
                if (!PlanCondition(goals[i], plan, 0))
                {
                    plan.Clear();
                    return false;
                }
            }
            return true;
        }

        private bool PlanCondition(Condition goal, GoapActionPlan plan, int depth)
        {
            if (IsMet(goal))
            {
                return true;
            }

            // Deeper than the action count, the chains only repeat themselves.
            Condition start;
            if (depth > actions.Count || !nodes.TryGetValue((goal.Name, goal.Value), out start))
            {
                return false;
            }

            // A search towards whatever holds has no goal node to estimate towards.
            graph.ResolvePath(path, start.Handle, this, null, null);
            if (!path.Reachable)
            {
                return false;
            }

            List<Condition> chain = new List<Condition> { start };
            while (path.HasMorePath())
            {
                chain.Add(path.NextPath());
            }

            // The chain runs from the goal back to what holds, so its actions run in reverse.
            for (int i = chain.Count - 2; i >= 0; --i)
            {
                GoapAction action = ResolveLinkAction(chain[i], chain[i + 1]);
                for (int j = 0; j < action.PreconditionCount; ++j)
                {
                    if (!PlanCondition(action.GetPreconditionAt(j), plan, depth + 1))
                    {
                        return false;
                    }
                }

                plan.Add(action);
                for (int j = 0; j < action.EffectCount; ++j)
                {
                    Condition effect = action.GetEffectAt(j);
                    changes.Add(new ConditionChange(effect.Name, CurrentValue(effect.Name), effect.Value));
                }
            }

            return IsMet(goal);
        }

        /// <summary>
        /// The cheapest executable action that links the two conditions, as A* took it.
        /// </summary>
        private GoapAction ResolveLinkAction(Condition effect, Condition precondition)
        {
            ConditionActionsSet actionsSet = conditionActionsMap.Find(effect.Name);
            GoapAction best = null;
            for (int i = 0; i < actionsSet.GetActionCount(effect.Value); ++i)
            {
                GoapAction action = actionsSet.GetAction(effect.Value, i);
                bool links = precondition == noPreconditions ? action.PreconditionCount == 0 : action.HasPrecondition(precondition);
                if (links && action.CanExecute() && (best == null || action.Cost < best.Cost))
                {
                    best = action;
                }
            }
            return best;
        }

        private bool IsMet(Condition condition)
        {
            return CurrentValue(condition.Name) == condition.Value;
        }

        /// <summary>
        /// The value after the actions planned so far, or the world's when none changed it.
        /// </summary>
        private bool CurrentValue(string conditionName)
        {
            for (int i = changes.Count - 1; i >= 0; --i)
            {
                if (changes[i].Name == conditionName)
                {
                    return changes[i].UpdatedValue;
                }
            }
            return preconditionsPool.IsMet(planningAgent, conditionName);
        }

        bool GoalIdentifier<Condition>.IsGoal(Condition condition)
        {
            return condition == noPreconditions || IsMet(condition);
        }
    }
}
