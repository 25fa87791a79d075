/*
 * Holds the school's persisted state: name, motto, funds, start and sandbox flags, BankcruptCount,
 * colours and icons. Each public property is marked [Persist], some with a default value.
 * SchoolManager writes and reads this type through InstanceWriter and InstanceLoader.
 */
using UnityEngine;

namespace Game
{
    public class SchoolData
    {
        private const int DEFAULT_STARTING_FUNDS = 500000;
    
        private string name;
        private string motto;
    
        /// <summary>
        /// Starts at 500000 here, matching the Persist default; SchoolManager overwrites it with
        /// the StartingFunds game variable in Awake.
        /// </summary>
        private int funds = DEFAULT_STARTING_FUNDS;

        private bool sandboxMode;
        private bool schoolCanStart;
        private bool schoolStarted;
        private int bankcruptCount;
    
        private Color primaryColor;
        private Color primaryHighlightColor;
        private Color secondaryColor;
        private Color secondaryHighlightColor;
        private int[] icons;
    
        /// <summary>
        /// The attribute argument matches the field's starting value.
        /// </summary>
        [Persist(DEFAULT_STARTING_FUNDS)] 
        public int Funds
        {
            get { return funds; }
            set { funds = value; }
        }

        [Persist] 
        public bool SchoolStarted
        {
            get { return schoolStarted; }
            set { schoolStarted = value; }
        }
    
        [Persist] 
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    
        [Persist] 
        public string Motto
        {
            get { return motto; }
            set { motto = value; }
        }
    
        [Persist] 
        public Color PrimaryColor
        {
            get { return primaryColor; }
            set { primaryColor = value; }
        }
    
        [Persist] 
        public Color SecondaryColor
        {
            get { return secondaryColor; }
            set { secondaryColor = value; }
        }
    
        [Persist]
        public int[] Icons
        {
            get
            {
                // Creates four zeroed slots the first time it is read, so the getter never returns
                // null, even after null is assigned through the setter.
                if (icons == null)
                {
                    icons = new int[4];
                }

                return icons;
            }
            set { icons = value; }
        }
    
        [Persist]
        public Color PrimaryHighlightColor
        {
            get { return primaryHighlightColor; }
            set { primaryHighlightColor = value; }
        }
    
        [Persist]
        public Color SecondaryHighlightColor
        {
            get { return secondaryHighlightColor; }
            set { secondaryHighlightColor = value; }
        }

        [Persist(false)]
        public bool SchoolCanStart
        {
            get { return schoolCanStart; }
            set { schoolCanStart = value; }
        }
    
        [Persist(false)]
        public bool SandboxMode
        {
            get { return sandboxMode; }
            set { sandboxMode = value; }
        }

        /// <summary>
        /// Counts overdrafts that led to the emergency loan screen. SchoolManager allows one such
        /// overdraft; any later one goes to game over.
        /// </summary>
        [Persist(0)]
        public int BankcruptCount
        {
            get { return bankcruptCount; }
            set { bankcruptCount = value; }
        }
    }
}
