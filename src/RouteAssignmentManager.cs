using System.Collections.Generic;
using Common.Signal;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Shares the agents (janitors) among the closed routes of one type, as evenly as it can: an
    /// agent without a route takes the route with the fewest agents, and a route with two agents
    /// more than another gives one up to it. Routes come and go by ROUTE_ADDED / ROUTE_REMOVED,
    /// agents by RouteAgent.Init and MANAGED_CHARACTER_REMOVED.
    /// </summary>
    public class RouteAssignmentManager : SignalHandlerAcademiaComponent
    {
        /// <summary>
        /// Id of the RouteType handled; 1 is JANITOR.
        /// </summary>
        [SerializeField]
        private int routeTypeId = 1;

        private RouteType routeType;

        private readonly List<RouteAssignment> assignments = new List<RouteAssignment>();
        private readonly List<RouteAgent> agents = new List<RouteAgent>();
        private readonly List<RouteAssignmentManagerObserver> assignmentObservers = new List<RouteAssignmentManagerObserver>();
        private readonly List<RouteAgentManagerObserver> agentObservers = new List<RouteAgentManagerObserver>();

        protected override void Awake()
        {
            base.Awake();

            routeType = RouteType.Convert(routeTypeId);

            AddSignalListener(GameSignals.ROUTE_ADDED, OnRouteAdded);
            AddSignalListener(GameSignals.ROUTE_REMOVED, OnRouteRemoved);
            AddSignalListener(GameSignals.CLEAR_ALL, OnClearAll);
            AddSignalListener(GameSignals.MANAGED_CHARACTER_REMOVED, OnManagedCharacterRemoved);
        }

        public void AddObserver(RouteAssignmentManagerObserver observer)
        {
            assignmentObservers.Add(observer);
        }

        public void AddObserver(RouteAgentManagerObserver observer)
        {
            agentObservers.Add(observer);
        }

        /// <summary>
        /// The agent is given a route at once if there is one.
        /// </summary>
        public void Add(RouteAgent agent)
        {
            agents.Add(agent);

            for (int i = 0; i < agentObservers.Count; ++i)
            {
                agentObservers[i].OnAgentAdded(agent);
            }

            Balance();
        }

        /// <summary>
        /// The agent leaves its route, which may then take an agent from a busier one.
        /// </summary>
        public void Remove(RouteAgent agent)
        {
            if (agent.Assignment != null)
            {
                Unassign(agent);
            }

            agents.Remove(agent);

            for (int i = 0; i < agentObservers.Count; ++i)
            {
                agentObservers[i].OnAgentRemoved(agent);
            }

            Balance();
        }

        private void OnRouteAdded(ISignalParameters parameters)
        {
            Route route = parameters.GetParameter("Route") as Route;
            if (route.Type != routeType)
            {
                return;
            }

            RouteAssignment assignment = new RouteAssignment(route);
            assignments.Add(assignment);

            for (int i = 0; i < assignmentObservers.Count; ++i)
            {
                assignmentObservers[i].OnAssignmentAdded(assignment);
            }

            Balance();
        }

        /// <summary>
        /// The route's agents are freed and shared among the routes left.
        /// </summary>
        private void OnRouteRemoved(ISignalParameters parameters)
        {
            RouteAssignment assignment = Find(parameters.GetParameter("Route") as Route);
            if (assignment == null)
            {
                return;
            }

            while (assignment.AgentCount > 0)
            {
                Unassign(assignment.GetAgent(0));
            }

            assignments.Remove(assignment);

            for (int i = 0; i < assignmentObservers.Count; ++i)
            {
                assignmentObservers[i].OnAssignmentRemoved(assignment);
            }

            Balance();
        }

        /// <summary>
        /// Every route is gone (RouteManager sends no ROUTE_REMOVED for them); agents stay, without
        /// routes.
        /// </summary>
        private void OnClearAll(ISignalParameters parameters)
        {
            for (int i = 0; i < assignments.Count; ++i)
            {
                RouteAssignment assignment = assignments[i];
                while (assignment.AgentCount > 0)
                {
                    assignment.Unassign(assignment.GetAgent(0));
                }
            }

            assignments.Clear();

            for (int i = 0; i < assignmentObservers.Count; ++i)
            {
                assignmentObservers[i].OnClear();
            }
        }

        /// <summary>
        /// A fired character leaves; characters of other managers are not in the list.
        /// </summary>
        private void OnManagedCharacterRemoved(ISignalParameters parameters)
        {
            GameObject characterObject = parameters.GetParameter(Params.MANAGED_CHARACTER) as GameObject;
            RouteAgent agent = characterObject.GetComponent<RouteAgent>();
            if (agent != null && agents.Contains(agent))
            {
                Remove(agent);
            }
        }

        private RouteAssignment Find(Route route)
        {
            for (int i = 0; i < assignments.Count; ++i)
            {
                if (assignments[i].Route == route)
                {
                    return assignments[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Gives every free agent the least patrolled route, then moves agents from the most to the
        /// least patrolled route until no two routes differ by more than one agent. Ties go to the
        /// route added first.
        /// </summary>
        private void Balance()
        {
            if (assignments.Count == 0)
            {
                return;
            }

            for (int i = 0; i < agents.Count; ++i)
            {
                if (agents[i].Assignment == null)
                {
                    Assign(agents[i], FindLeastAssigned());
                }
            }

            while (true)
            {
                RouteAssignment least = FindLeastAssigned();
                RouteAssignment most = FindMostAssigned();
                if (most.AgentCount - least.AgentCount <= 1)
                {
                    return;
                }

                RouteAgent agent = most.GetAgent(most.AgentCount - 1);
                Unassign(agent);
                Assign(agent, least);
            }
        }

        private RouteAssignment FindLeastAssigned()
        {
            RouteAssignment least = assignments[0];
            for (int i = 1; i < assignments.Count; ++i)
            {
                if (assignments[i].AgentCount < least.AgentCount)
                {
                    least = assignments[i];
                }
            }

            return least;
        }

        private RouteAssignment FindMostAssigned()
        {
            RouteAssignment most = assignments[0];
            for (int i = 1; i < assignments.Count; ++i)
            {
                if (assignments[i].AgentCount > most.AgentCount)
                {
                    most = assignments[i];
                }
            }

            return most;
        }

        private void Assign(RouteAgent agent, RouteAssignment assignment)
        {
            assignment.Assign(agent);

            for (int i = 0; i < assignmentObservers.Count; ++i)
            {
                assignmentObservers[i].OnAssignmentIncreased(assignment);
            }
        }

        private void Unassign(RouteAgent agent)
        {
            RouteAssignment assignment = agent.Assignment;
            assignment.Unassign(agent);

            for (int i = 0; i < assignmentObservers.Count; ++i)
            {
                assignmentObservers[i].OnAssignmentDecreased(assignment);
            }
        }
    }
}
