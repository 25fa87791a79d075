using Common;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// Mounts the 'hands' in an animation, in an 'armed' position, according to a database profile of
    /// animation offsets and sorting order.
    /// 
    /// To use this, set the dataPool, an animation transform to settle the position, and the clip profile id to determine which properties
    /// to load from the dataPool.
    ///
    /// For elaborating a database of offsets, check out Game/AnimationOptionsDataPool in the project window.
    /// </summary>
    public class AnimationOptionsDataPoolMount : AcademiaComponent
    {
        [SerializeField]
        private AnimationOptionsDataPool dataPool;

        [SerializeField]
        private Animation handsAnimation;

        /// <summary>
        /// The clip id and orientation are hidden in the inspector but still serialized, so they
        /// are meant to be set through the properties.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private string clipId;

        [HideInInspector]
        [SerializeField]
        private string orientation;

        [SerializeField]
        private GameObject animationSource;

        public AnimationOptionsDataPoolMount()
        {
        }

        public string Orientation {
            set {
                orientation = value;
            }

            get {
                return orientation;
            }
        }

        public string ClipId {
            set {
                clipId = value;
            }

            get {
                return clipId;
            }
        }

        public Animation HandsAnimation {
            get {
                return handsAnimation;
            }
        }

        public AnimationOptionsDataPool DataPool {
            get {
                return dataPool;
            }
        }

        public GameObject AnimationSource {
            get {
                return animationSource;
            }
        }

        public void ResetHands()
        {
        }
    }
}
