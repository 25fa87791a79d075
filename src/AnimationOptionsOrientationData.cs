/*
 * Serializable settings for one facing of an animation clip: the orientation's text id plus an
 * alternate clip name, offset, scale and rotation. AnimationOptionsData creates one per facing and
 * keys them by the orientation converted back from this text id.
 */
using Common;
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class AnimationOptionsOrientationData
    {
        [SerializeField]
        private string orientation;

        [SerializeField]
        private string alternateClip;

        [SerializeField]
        private Vector2 offset;

        /// <summary>
        /// The constructor does not set this, so entries created in code start with a zero scale
        /// until it is assigned.
        /// </summary>
        [SerializeField]
        private Vector2 scale;

        [SerializeField]
        private float rotation;


        public AnimationOptionsOrientationData(string orientation)
        {
            // Fixed at construction, with no setter. An empty id fails the assertion that follows.
            this.orientation = orientation;
            Assertion.AssertNotEmpty(this.orientation);
        }


        public string Orientation {
            get {
                return this.orientation;
            }
        }

        public string AlternateClip {
            set {
                this.alternateClip = value;
            }

            get {
                return this.alternateClip;
            }
        }

        public Vector2 Offset {
            get {
                return this.offset;
            }

            set {
                this.offset = value;
            }
        }

        public float Rotation {
            get {
                return this.rotation;
            }

            set {
                this.rotation = value;
            }
        }

        public Vector2 Scale {
            get {
                return this.scale;
            }

            set {
                this.scale = value;
            }
        }
    }
}
