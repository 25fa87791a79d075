using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// One route and the agents that patrol it. Observers hear of each agent that joins or leaves.
    /// </summary>
    public class RouteAssignment
    {
        private readonly Route route;
        private readonly List<RouteAgent> agents = new List<RouteAgent>();
        private readonly List<RouteAssignmentObserver> observers = new List<RouteAssignmentObserver>();

        public RouteAssignment(Route route)
        {
            this.route = route;
        }

        public Route Route
        {
            get { return route; }
        }

        public int AgentCount
        {
            get { return agents.Count; }
        }

        public RouteAgent GetAgent(int index)
        {
            return agents[index];
        }

        public void AddObserver(RouteAssignmentObserver observer)
        {
            observers.Add(observer);
        }

        /// <summary>
        /// The agent follows this route from now on.
        /// </summary>
        public void Assign(RouteAgent agent)
        {
            agents.Add(agent);
            agent.Assignment = this;

            for (int i = 0; i < observers.Count; ++i)
            {
                observers[i].OnAssign(agent);
            }
        }

        /// <summary>
        /// The agent is left without a route.
        /// </summary>
        public void Unassign(RouteAgent agent)
        {
            agents.Remove(agent);
            agent.Assignment = null;

            for (int i = 0; i < observers.Count; ++i)
            {
                observers[i].OnUnassign(agent);
            }
        }
    }
}
