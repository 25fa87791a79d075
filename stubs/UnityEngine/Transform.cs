// Stands in for the engine's Transform: position, scale and rotation, and the parent/child hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Place of an object and its links to parent and children. World position = parent position + parent scale * local position (rotation is stored, not applied).</summary>
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentValue;
        private Vector3 localPositionValue;
        private Vector3 localScaleValue = Vector3.one;
        private Quaternion localRotationValue = Quaternion.identity;
        private Vector3 localEulerAnglesValue;

        /// <summary>The parent, or null for a root; setting it keeps the world position.</summary>
        public Transform parent
        {
            get { return parentValue; }
            set { SetParent(value, true); }
        }

        /// <summary>Position in the world.</summary>
        public Vector3 position
        {
            get { return parentValue == null ? localPositionValue : parentValue.position + Scale(parentValue.LossyScale, localPositionValue); }
            set { localPositionValue = parentValue == null ? value : Divide(value - parentValue.position, parentValue.LossyScale); }
        }

        /// <summary>Position relative to the parent.</summary>
        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        /// <summary>Scale relative to the parent.</summary>
        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        /// <summary>Rotation in the world (stored only; no hierarchy rotation is applied).</summary>
        public Quaternion rotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        /// <summary>Rotation relative to the parent as Euler angles in degrees (stored only).</summary>
        public Vector3 localEulerAngles
        {
            get { return localEulerAnglesValue; }
            set { localEulerAnglesValue = value; }
        }

        /// <summary>Moves the transform under parent (null = root), keeping its world position and scale.</summary>
        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /// <summary>Moves the transform under parent (null = root); worldPositionStays keeps its world position and scale, else its local ones.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            SetParentSilently(parent, worldPositionStays);
            World.ActivationChanged(gameObject, was);
        }

        /// <summary>Index among the parent's children.</summary>
        public int GetSiblingIndex()
        {
            return parentValue == null ? 0 : parentValue.children.IndexOf(this);
        }

        /// <summary>Moves the transform to that index among the parent's children.</summary>
        public void SetSiblingIndex(int index)
        {
            if (parentValue != null)
            {
                parentValue.children.Remove(this);
                parentValue.children.Insert(Mathf.Clamp(index, 0, parentValue.children.Count), this);
            }
        }

        /// <summary>Moves the transform to the end of the parent's children.</summary>
        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        /// <summary>The children, in sibling order.</summary>
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        /// <summary>The topmost transform above this one (itself for a root).</summary>
        internal Transform Root
        {
            get { return parentValue == null ? this : parentValue.Root; }
        }

        /// <summary>Scale in the world (product of the local scales up the hierarchy).</summary>
        internal Vector3 LossyScale
        {
            get { return parentValue == null ? localScaleValue : Scale(parentValue.LossyScale, localScaleValue); }
        }

        /// <summary>Changes the parent without sending any activation message.</summary>
        internal void SetParentSilently(Transform parent, bool worldPositionStays)
        {
            if (parent == parentValue)
            {
                return;
            }
            Vector3 world = position;
            Vector3 worldScale = LossyScale;
            if (parent == null)
            {
                gameObject.sceneName = Root.gameObject.sceneName;
            }
            parentValue?.children.Remove(this);
            parentValue = parent;
            parentValue?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
                localScaleValue = parentValue == null ? worldScale : Divide(worldScale, parentValue.LossyScale);
            }
        }

        /// <summary>Hands this transform's place, links and values over to replacement (a RectTransform added to the object).</summary>
        internal void ReplaceWith(Transform replacement)
        {
            replacement.localPositionValue = localPositionValue;
            replacement.localScaleValue = localScaleValue;
            replacement.localRotationValue = localRotationValue;
            replacement.localEulerAnglesValue = localEulerAnglesValue;
            replacement.parentValue = parentValue;
            if (parentValue != null)
            {
                parentValue.children[parentValue.children.IndexOf(this)] = replacement;
            }
            foreach (Transform child in children)
            {
                child.parentValue = replacement;
            }
            replacement.children.AddRange(children);
            gameObject.components.Remove(this);
            destroyed = true;
        }

        private static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        private static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
        }
    }
}
