/*
 * Abstract Unity test base that gets the GoapDomain and GoapAgent components on the same
 * GameObject in Awake and hands them to subclasses. It also gives helpers to log a plan's actions
 * and to build single-effect actions.
 */
using UnityEngine;

namespace GoapBrain
{
    [RequireComponent(typeof(GoapDomain))]
    [RequireComponent(typeof(GoapAgent))]
    internal abstract class GoapBrainTest : MonoBehaviour
    {
        private GoapDomain domain;
        private GoapAgent agent;

        protected GoapDomain Domain => domain;
        protected GoapAgent Agent => agent;

        /// <summary>
        /// Subclasses that override Awake must call base.Awake, or Domain and Agent stay null.
        /// </summary>
        public virtual void Awake()
        {
            domain = GetComponent<GoapDomain>();
            agent = GetComponent<GoapAgent>();
        }

        protected static void PrintActions(GoapActionPlan plan)
        {
            for (int i = 0; i < plan.ActionCount; ++i)
            {
                // Logs one line per action in plan order: its zero-based index, then its name.
                Debug.LogFormat("{0}: {1}", i, plan.GetActionAt(i).Name);
            }
        }

        /// <summary>
        /// Registers the action in Domain, so call it only after Awake. With logName set, a
        /// DebugLog named after the action is added.
        /// </summary>
        protected GoapAction CreateAction(string name, string effectName, bool value, bool logName = true)
        {
            GoapAction result = new GoapAction(name);
            result.AddEffect(effectName, value);
            if (logName)
            {
                result.AddAtomAction(new DebugLog(name));
            }

            this.Domain.AddAction(result);

            return result;
        }
    }
}
