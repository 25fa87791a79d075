using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoapBrain
{
    /// <summary>
    /// The per-character planner and executor. It plans its goals (or, when they cannot be
    /// planned, its fallback goals) with the GoapDomain on the same object, runs the plan's atom
    /// actions frame by frame, reports success or failure to the callbacks and then plans again.
    /// A planning pass first resolves the conditions the goals need, one per frame.
    /// </summary>
    public class GoapAgent : MonoBehaviour
    {
        private enum State { IDLE, PLANNING, EXECUTING, REPORTING }

        [SerializeField]
        private List<Condition> goals = new List<Condition>();
        [SerializeField]
        private List<Condition> fallbackGoals = new List<Condition>();
        [SerializeField]
        private bool isDebug;

        private readonly GoapActionPlan plan = new GoapActionPlan();
        private readonly List<IGoapAgentObserver> observers = new List<IGoapAgentObserver>();

        private GoapDomain domain;
        private RequiredConditionsResolver requiredConditions;
        private Action onSuccess;
        private Action onFail;

        private State state = State.IDLE;
        private int actionIndex;
        private int atomIndex;
        private bool atomStarted;

        /// <summary>
        /// Lets the agent log its plans; game code also checks it to log its own steps.
        /// </summary>
        public bool IsDebug => isDebug;

        /// <summary>
        /// The action being run, or null while planning or idle.
        /// </summary>
        public GoapAction CurrentAction => state == State.EXECUTING ? plan.GetActionAt(actionIndex) : null;

        public int GoalCount => goals.Count;

        public Condition GetGoalAt(int index)
        {
            return goals[index];
        }

        public int FallbackGoalCount => fallbackGoals.Count;

        public Condition GetFallbackGoalAt(int index)
        {
            return fallbackGoals[index];
        }

        /// <summary>
        /// Takes effect at the next planning pass.
        /// </summary>
        public void AddGoal(string conditionName, bool value)
        {
            goals.Add(new Condition(conditionName, value));
        }

        /// <summary>
        /// Removes the goals; the fallback goals stay.
        /// </summary>
        public void ClearGoals()
        {
            goals.Clear();
        }

        /// <summary>
        /// Called when a plan has run to its end, or when every goal already holds.
        /// </summary>
        public void SetActionOnSuccess(Action action)
        {
            onSuccess = action;
        }

        /// <summary>
        /// Called when an action fails or no plan reaches the goals.
        /// </summary>
        public void SetActionOnFail(Action action)
        {
            onFail = action;
        }

        public void AddObserver(IGoapAgentObserver observer)
        {
            observers.Add(observer);
        }

        /// <summary>
        /// Abandons the current action (its atom actions get OnFail) and starts a new planning pass.
        /// </summary>
        public void Replan()
        {
            Abandon();
            StartPlanning();
        }

        /// <summary>
        /// Abandons the current action and plan; the agent stays idle until Replan.
        /// </summary>
        public void Stop()
        {
            Abandon();
            state = State.IDLE;
        }

        private void Start()
        {
            if (state == State.IDLE)
            {
                StartPlanning();
            }
        }

        /// <summary>
        /// A pooled character given out again (its agent stopped when it was recycled) plans
        /// anew, as Start did when it was first made.
        /// </summary>
        private void OnEnable()
        {
            if (state == State.IDLE && domain != null)
            {
                StartPlanning();
            }
        }

        private void Update()
        {
            for (int i = 0; i < observers.Count; ++i)
            {
                observers[i].Update(this);
            }

            if (state == State.PLANNING)
            {
                UpdatePlanning();
            }
            else if (state == State.EXECUTING)
            {
                UpdateExecution();
            }
        }

        private void StartPlanning()
        {
            if (domain == null)
            {
                domain = GetComponent<GoapDomain>();
                Assertion.AssertNotNull(domain, gameObject);
                requiredConditions = new RequiredConditionsResolver(domain.PreconditionsPool, domain.ConditionActionsMap);
            }

            domain.Prepare();
            // Resolvers keep their result until reset, so each pass sees the world anew.
            domain.PreconditionsPool.Reset();
            requiredConditions.Clear();
            requiredConditions.Start(this);
            plan.Clear();
            state = State.PLANNING;

            for (int i = 0; i < observers.Count; ++i)
            {
                observers[i].OnPlanningStarted(this);
            }
        }

        private void UpdatePlanning()
        {
            if (!requiredConditions.IsDone)
            {
                requiredConditions.Update();
                return;
            }

            bool found = domain.Plan(this, goals, plan) || (fallbackGoals.Count > 0 && domain.Plan(this, fallbackGoals, plan));
            EndPlanning();

            if (isDebug)
            {
                for (int i = 0; i < plan.ActionCount; ++i)
                {
                    Debug.LogFormat("{0} plan {1}: {2}", name, i, plan.GetActionAt(i).Name);
                }
            }

            if (!found)
            {
                Finish(onFail);
            }
            else if (plan.ActionCount == 0)
            {
                Finish(onSuccess);
            }
            else
            {
                state = State.EXECUTING;
                actionIndex = 0;
                atomIndex = 0;
                atomStarted = false;
            }
        }

        private void EndPlanning()
        {
            for (int i = 0; i < observers.Count; ++i)
            {
                observers[i].OnPlanningEnded(this);
            }
        }

        /// <summary>
        /// Runs atom actions until one is still running, the plan ends or an action fails; steps
        /// that succeed at once are followed in the same frame.
        /// </summary>
        private void UpdateExecution()
        {
            while (state == State.EXECUTING)
            {
                GoapAction action = plan.GetActionAt(actionIndex);
                if (atomIndex >= action.AtomActionCount)
                {
                    ++actionIndex;
                    atomIndex = 0;
                    if (actionIndex >= plan.ActionCount)
                    {
                        Finish(onSuccess);
                    }
                    continue;
                }

                GoapAtomAction atomAction = action.GetAtomActionAt(atomIndex);
                GoapResult result = atomStarted ? atomAction.Update(this) : atomAction.Start(this);
                atomStarted = true;

                // A Replan or Stop made by the atom action itself has already ended this plan.
                if (state != State.EXECUTING || result == GoapResult.RUNNING)
                {
                    return;
                }

                if (result == GoapResult.FAILED)
                {
                    if (isDebug)
                    {
                        Debug.LogFormat("{0} failed {1}", name, action.Name);
                    }
                    Abandon();
                    Finish(onFail);
                    return;
                }

                ++atomIndex;
                atomStarted = false;
            }
        }

        /// <summary>
        /// Reports, then plans again unless the callback made the agent Replan or Stop.
        /// </summary>
        private void Finish(Action callback)
        {
            state = State.REPORTING;
            callback?.Invoke();
            if (state == State.REPORTING)
            {
                StartPlanning();
            }
        }

        private void Abandon()
        {
            if (state == State.PLANNING)
            {
                EndPlanning();
            }
            else if (state == State.EXECUTING)
            {
                GoapAction action = plan.GetActionAt(actionIndex);
                // Set first, so an OnFail that calls back into the agent finds no running action.
                state = State.IDLE;
                for (int i = 0; i < action.AtomActionCount; ++i)
                {
                    action.GetAtomActionAt(i).OnFail(this);
                }
            }
            state = State.IDLE;
        }
    }
}
