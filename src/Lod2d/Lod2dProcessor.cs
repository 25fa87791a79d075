/*
 * Base for components that switch between two visual states based on a named camera's orthographic
 * size. Each instance queues itself with Lod2dManager in Awake and queues its removal in
 * OnDestroy. The manager then calls Process repeatedly, and Process chooses Apply or Revert, which
 * each subclass implements.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;
using Common.Serialization;
using Common.Utils;

namespace Lod2d
{
    public abstract class Lod2dProcessor : MonoBehaviour
    {
        [SerializeField] private string referenceCameraName = "WorldCamera";
        [SerializeField] private float orthoSizeThreshold = 4f;

        /// <summary>
        /// Set by Lod2dManager when the entry is added to its map, and used to remove it.
        /// </summary>
        private int key;
        private Camera referenceCamera;

        public string ReferenceCameraName
        {
            get
            {
                return this.referenceCameraName;
            }
        }

        public float OrthoSizeThreshold
        {
            get
            {
                return this.orthoSizeThreshold;
            }
        }

        public int Key
        {
            get
            {
                return this.key;
            }
            set
            {
                this.key = value;
            }
        }

        protected Camera ReferenceCamera
        {
            get
            {
                return this.referenceCamera;
            }
        }

        public virtual void Awake()
        {
            // The camera name must not be empty and the threshold must be positive.
            Assertion.AssertNotEmpty(this.referenceCameraName);
            Assertion.Assert(this.orthoSizeThreshold > 0f);

            Lod2dManager.Instance.Add(this);
        }

        public virtual void OnDestroy()
        {
            Lod2dManager.Instance.Remove(this);
        }

        public void Process()
        {
            if (this.referenceCamera == null)
            {
                // The camera is looked up by name on the first Process and cached afterwards.
                this.referenceCamera = UnityUtils.GetRequiredComponent<Camera>(this.referenceCameraName);
            }

            // With a threshold of 4, a size of 3 reverts, while a size of exactly 4 or more
            // applies.
            if (this.referenceCamera.orthographicSize < this.orthoSizeThreshold)
            {
                this.Revert();
            }
            else
            {
                this.Apply();
            }
        }

        public abstract void Apply();
        public abstract void Revert();
    }
}
