using System.Collections.Generic;
using System.Xml;
using Common;
using Common.Math;
using Common.Xml;
using GoapBrain;
using JalnoRix.AStar;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The part every student and staff member shares: name, gender, walking speed, where it
    /// stands and faces, the slots it remembers, its hands, shadow and body, and its observers.
    /// </summary>
    public class Character : AcademiaComponent
    {
        /// <summary>
        /// Squared distance a character must move in a frame before it turns to face the way it
        /// goes.
        /// </summary>
        private const float TURN_DISTANCE_SQUARED = 0.000001f;

        [SerializeField] private Transform centerTransform;
        [SerializeField] private Transform bodyTransform;
        [SerializeField] private GameObject shadow;
        [SerializeField] private SpriteRenderer carriedItem;

        private string characterName;
        private Gender gender = Gender.NONE;
        private float moveSpeed;
        private float moveSpeedMultiplier = 1f;
        private ObjectOrientation orientation = ObjectOrientation.DOWN;

        private Transform selfTransform;
        private Vector3 lastPosition;
        private CharacterView view;
        private GoapAgent agent;
        private AnimationOptionsDataPoolMount hands;

        private readonly Dictionary<string, CharacterSlot> rememberedSlots = new Dictionary<string, CharacterSlot>();
        private readonly List<ICharacterObserver> observers = new List<ICharacterObserver>();
        private readonly AStarPath<Tile> reachPath = new AStarPath<Tile>();

        private readonly InstanceWriter writer = new InstanceWriter(typeof(Character));
        private readonly InstanceLoader loader = new InstanceLoader(typeof(Character));

        /// <summary>
        /// The agent on the same object gets a RoamOnTileObserver, so an idle character wanders in
        /// its tile while planning.
        /// </summary>
        private void Awake()
        {
            Assertion.AssertNotNull(centerTransform);
            Assertion.AssertNotNull(bodyTransform);
            Assertion.AssertNotNull(shadow);
            Assertion.AssertNotNull(carriedItem);

            selfTransform = transform;
            lastPosition = selfTransform.position;
            view = GetComponent<CharacterView>();

            agent = GetComponent<GoapAgent>();
            Assertion.AssertNotNull(agent);
            agent.AddObserver(new RoamOnTileObserver(this));
        }

        /// <summary>
        /// Turns the character to the way it moved this frame.
        /// </summary>
        private void Update()
        {
            Vector3 delta = selfTransform.position - lastPosition;
            lastPosition = selfTransform.position;
            if (delta.sqrMagnitude < TURN_DISTANCE_SQUARED)
            {
                return;
            }

            ObjectOrientation facing;
            if (Mathf.Abs(delta.x) >= Mathf.Abs(delta.y))
            {
                facing = delta.x > 0 ? ObjectOrientation.RIGHT : ObjectOrientation.LEFT;
            }
            else
            {
                facing = delta.y > 0 ? ObjectOrientation.UP : ObjectOrientation.DOWN;
            }
            if (facing != orientation)
            {
                Orientation = facing;
            }
        }

        /// <summary>
        /// A pooled character starts with no name, no gender and no remembered slots.
        /// </summary>
        public override void ResetStates()
        {
            base.ResetStates();
            characterName = null;
            gender = Gender.NONE;
            moveSpeedMultiplier = 1f;
            rememberedSlots.Clear();
        }

        [Persist]
        public string CharacterName
        {
            get { return characterName; }
            set { characterName = value; }
        }

        /// <summary>
        /// NONE until set; loaders read NONE as a save without a gender.
        /// </summary>
        [Persist]
        public Gender Gender
        {
            get { return gender; }
            set { gender = value; }
        }

        [Persist]
        public float MoveSpeed
        {
            get { return moveSpeed; }
            set { moveSpeed = value; }
        }

        /// <summary>
        /// 1 walks at MoveSpeed; 0 stands still.
        /// </summary>
        public float MoveSpeedMultiplier
        {
            get { return moveSpeedMultiplier; }
            set { moveSpeedMultiplier = value; }
        }

        public float FinalMoveSpeed
        {
            get { return moveSpeed * moveSpeedMultiplier; }
        }

        /// <summary>
        /// Saved, so a loaded character stands where it stood; setting it does not turn it.
        /// </summary>
        [Persist]
        public Vector3 WorldPosition
        {
            get { return selfTransform.position; }
            set
            {
                selfTransform.position = value;
                lastPosition = value;
            }
        }

        public Transform SelfTransform
        {
            get { return selfTransform; }
        }

        public Vector3 CenterPosition
        {
            get { return centerTransform.position; }
        }

        public CharacterView View
        {
            get { return view; }
        }

        /// <summary>
        /// Faces the view and the hands the given way.
        /// </summary>
        public ObjectOrientation Orientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
                view.SetOrientation(value);
                if (hands != null)
                {
                    hands.Orientation = value.TextId;
                }
            }
        }

        /// <summary>
        /// Turns the body about Z in degrees; ResetBody turns it back upright.
        /// </summary>
        public float BodyRotation
        {
            set { bodyTransform.SetLocalZEulerAngle(value); }
        }

        public void ResetBody()
        {
            bodyTransform.SetLocalZEulerAngle(0f);
        }

        public void ShowShadow()
        {
            shadow.Activate();
        }

        public void HideShadow()
        {
            shadow.Deactivate();
        }

        /// <summary>
        /// Walking over tiles without physical blockers.
        /// </summary>
        public Reachability<Tile> Reachability
        {
            get { return StandardReachability.Instance; }
        }

        /// <summary>
        /// Whether a path leads from the character's tile to the given tile; false off the map.
        /// </summary>
        public bool CanReach(IntVector2 target)
        {
            Tile start = TileUtils.ResolveTile(WorldPosition);
            Tile end = TileUtils.ResolveTile(target);
            if (start == null || end == null)
            {
                return false;
            }

            TileUtils.ResolvePath(reachPath, start, end, Reachability);
            return reachPath.Reachable;
        }

        /// <summary>
        /// The name of the GOAP action being run, or null while planning or idle.
        /// </summary>
        public string ActionDescription
        {
            get
            {
                GoapAction action = agent.CurrentAction;
                return action == null ? null : action.Name;
            }
        }

        /// <summary>
        /// Null when no slot was remembered under the id.
        /// </summary>
        public CharacterSlot GetRememberedSlot(string slotId)
        {
            return rememberedSlots.Find(slotId);
        }

        public void RememberSlot(string slotId, CharacterSlot slot)
        {
            rememberedSlots[slotId] = slot;
        }

        /// <summary>
        /// Makes the transform follow the character's center.
        /// </summary>
        public void AddToCenter(Transform child)
        {
            child.SetParent(centerTransform);
            child.localPosition = Vector3.zero;
        }

        /// <summary>
        /// The hands rig HandsManager gave this character; null before.
        /// </summary>
        public AnimationOptionsDataPoolMount Hands
        {
            get { return hands; }
            set { hands = value; }
        }

        /// <summary>
        /// The item shown as carried; StopHandsAnimation clears it.
        /// </summary>
        public Sprite CarriedItemSprite
        {
            set { carriedItem.sprite = value; }
        }

        public void PlayHandsAnimation(string clip)
        {
            if (hands == null)
            {
                return;
            }

            hands.ClipId = clip;
            hands.Orientation = orientation.TextId;
            hands.gameObject.Activate();
        }

        /// <summary>
        /// Also hides the carried item. Observers hear of every stop, so one still carrying can
        /// start its carry animation again.
        /// </summary>
        public void StopHandsAnimation()
        {
            carriedItem.sprite = null;
            if (hands != null)
            {
                hands.ClipId = null;
                hands.ResetHands();
                hands.gameObject.Deactivate();
            }

            for (int i = 0; i < observers.Count; ++i)
            {
                observers[i].OnHandsAnimationStopped(this);
            }
        }

        public void AddObserver(ICharacterObserver observer)
        {
            observers.Add(observer);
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
