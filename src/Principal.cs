using System.Xml;
using Common;
using Common.Xml;
using GoapBrain;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The school's principal, at most one at a time; saved with its sibling AcademiaComponents
    /// nested in its own element.
    /// </summary>
    internal class Principal : AcademiaComponent, IRecyclable, IntIdentifiable
    {
        private int id = -1;
        private Character character;
        private Schedule schedule;
        private GoapAgent agent;
        private SwarmItem swarm;

        private readonly InstanceWriter instanceWriter = new InstanceWriter(typeof(Principal));
        private readonly InstanceLoader loader = new InstanceLoader(typeof(Principal));

        private void Awake()
        {
            character = GetComponent<Character>();
            Assertion.AssertNotNull(character);
            schedule = GetComponent<Schedule>();
            Assertion.AssertNotNull(schedule);
            agent = GetComponent<GoapAgent>();
            Assertion.AssertNotNull(agent);
            swarm = GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarm);
        }

        public override void ResetStates()
        {
            base.ResetStates();
            id = -1;
        }

        /// <summary>
        /// -1 until the manager adds the principal.
        /// </summary>
        [Persist(-1)]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public Character Character
        {
            get { return character; }
        }

        public Schedule Schedule
        {
            get { return schedule; }
        }

        /// <summary>
        /// Goals are cleared before stopping the agent so no goal is picked again on the way out.
        /// </summary>
        public void Recycle()
        {
            agent.ClearGoals();
            agent.Stop();
            schedule.ForgetTime();
            swarm.Recycle();
        }

        public override void Serialize(XmlWriter writer)
        {
            instanceWriter.Start(writer);
            instanceWriter.WriteProperties(writer, this);
            foreach (AcademiaComponent component in GetComponents<AcademiaComponent>())
            {
                if (component != this)
                {
                    component.Serialize(writer);
                }
            }
            instanceWriter.End(writer);
        }

        /// <summary>
        /// Each component finds its data by its type name.
        /// </summary>
        public override void Deserialize(SimpleXmlNode node)
        {
            loader.Load(node, this);
            foreach (AcademiaComponent component in GetComponents<AcademiaComponent>())
            {
                SimpleXmlNode child = node.FindFirstNodeInChildren(component.GetType().Name);
                if (child != null)
                {
                    component.Deserialize(child);
                }
            }
        }
    }
}
