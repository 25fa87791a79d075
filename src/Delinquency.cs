using System.Xml;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// A student's misbehaviour trait: its DelinquencyType, whether it is acting on it, the
    /// misbehaviour it has piled up, and whether a teacher sent it to the principal.
    /// </summary>
    public class Delinquency : AcademiaComponent
    {
        private int delinquencyTypeInt;
        private bool active;
        private int misbehaviour;
        private bool sentToPrincipal;

        private readonly InstanceWriter writer = new InstanceWriter(typeof(Delinquency));
        private readonly InstanceLoader loader = new InstanceLoader(typeof(Delinquency));

        /// <summary>
        /// A pooled student starts without the trait.
        /// </summary>
        public override void ResetStates()
        {
            base.ResetStates();
            delinquencyTypeInt = DelinquencyType.NONE.Id;
            active = false;
            misbehaviour = 0;
            sentToPrincipal = false;
        }

        /// <summary>
        /// The Id of a DelinquencyType.
        /// </summary>
        [Persist(0)]
        public int DelinquencyTypeInt
        {
            get { return delinquencyTypeInt; }
            set { delinquencyTypeInt = value; }
        }

        [Persist(false)]
        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        public void Activate()
        {
            active = true;
        }

        /// <summary>
        /// Sum of the damage of every misbehaviour so far.
        /// </summary>
        [Persist(0)]
        public int Misbehaviour
        {
            get { return misbehaviour; }
            set { misbehaviour = value; }
        }

        public void AddMisbehaviour(int damage)
        {
            misbehaviour += damage;
        }

        [Persist(false)]
        public bool SentToPrincipal
        {
            get { return sentToPrincipal; }
            set { sentToPrincipal = value; }
        }

        public void MarkSendToPrincipal()
        {
            sentToPrincipal = true;
        }

        public override void Serialize(XmlWriter xmlWriter)
        {
            writer.Write(xmlWriter, this);
        }

        public override void Deserialize(SimpleXmlNode node)
        {
            loader.Load(node, this);
        }
    }
}
