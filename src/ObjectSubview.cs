/*
 * Shows and hides a fixed, serialized set of child views that sit on a tile item's view, placing
 * each one according to the item's orientation. Awake fetches the required TileItemView and hides
 * every subview, and ResetStates hides them all again. Show by index reads the orientation from
 * the item view's TileItem at call time. It then finds the OrientationEntry whose text matches
 * that orientation, applies the entry's local position and Z angle, swaps the streamed sprite and
 * activates the child object. Subviews can be reached by index or by name, and
 * GetIndexOfNearestSubview picks the one whose oriented position is closest to a point.
 */
using Common;
using System;
using Common.Signal;
using UnityEngine;

namespace Game
{
    // Contains various objects inside itself, like bowl, milk and is responsible for displaying them properly.
    [RequireComponent(typeof(TileItemView))]
    class ObjectSubview : AcademiaComponent
    {
        /// <summary>
        /// One serialized placement per orientation. Orientation is compared with
        /// ObjectOrientation.TextId, LocalPosition is written to the subview transform's
        /// localPosition, and Rotation is passed to SetLocalZEulerAngle.
        /// </summary>
        [Serializable]
        public class OrientationEntry
        {
            [SerializeField]
            private string orientation;
            [SerializeField]
            private Vector3 localPosition;
            [SerializeField]
            private float rotation;

            public string Orientation
            {
                get
                {
                    return orientation;
                }
            }

            public Vector3 LocalPosition
            {
                get
                {
                    return localPosition;
                }
            }

            public float Rotation
            {
                get
                {
                    return rotation;
                }
            }
        }

        /// <summary>
        /// One child view slot. It pairs an identifying name, the transform that is moved and
        /// toggled, the sprite to swap and the placements for each orientation.
        /// </summary>
        [Serializable]
        public class Subview
        {
            // Subview type (name used to identify subview, like INTERRACT_SLOT_1, etc...)
            [SerializeField]
            private string name;
            [SerializeField]
            private Transform viewTransform;
            [SerializeField]
            // General streamed sprite.
            private StreamedSprite streamedSprite;
            // To modify position and transform easily.
            [SerializeField]
            private OrientationEntry[] orientations;

            public string Name
            {
                get
                {
                    return name;
                }
            }

            private OrientationEntry[] Orientations
            {
                get
                {
                    return orientations;
                }
            }

            public Transform ViewTransform
            {
                get
                {
                    return viewTransform;
                }
            }

            /// <summary>
            /// World position, so it reflects whatever local position was applied last, including
            /// the one written by GetIndexOfNearestSubview.
            /// </summary>
            public Vector3 ViewPosition
            {
                get
                {
                    return viewTransform.position;
                }
            }

            // Show. Finds an appropriate orientation entry (position in world and rotation), 
            // changes sprite and renders objectView.
            public void Show(ObjectOrientation orientation, string spriteId)
            {
                // Position and rotation are set before the object is activated, so it appears
                // already placed for the requested orientation.
                ApplyTransform(orientation);

                Assertion.AssertNotNull(streamedSprite);
                streamedSprite.ChangeSprite(spriteId);

                viewTransform.gameObject.Activate();
            }

            // Finds an appropriate orientation entry (position in world and rotation) 
            // applies to current orientation
            public void ApplyTransform(ObjectOrientation orientation)
            {
                OrientationEntry entry = GetOrientationEntry(orientation);
                viewTransform.localPosition = entry.LocalPosition;
                viewTransform.SetLocalZEulerAngle(entry.Rotation);
            }

            // Find appropriate orinetation entry, by textId
            // Orientation.RIGHT, Orientation.RIGHT_INVERSE
            public OrientationEntry GetOrientationEntry(ObjectOrientation orientation)
            {
                // Linear search in which the first match wins, so a duplicate orientation later in
                // the array is never used. It returns null when no entry matches.
                for (int i = 0; i < orientations.Length; i++)
                {
                    if (orientation.TextId.EqualsString(orientations[i].Orientation))
                    {
                        return orientations[i];
                    }
                }

                return null;
            }

            public void Hide()
            {
                viewTransform.gameObject.Deactivate();
            }
        }

        [SerializeField]
        private Subview[] subviews;
        private TileItemView itemView;

        /// <summary>
        /// Hiding everything here means no subview is visible until Show is called for it.
        /// </summary>
        private void Awake()
        {
            itemView = GetComponent<TileItemView>();
            Assertion.AssertNotNull(itemView);
            HideAll();
        }

        public override void ResetStates()
        {
            base.ResetStates();
            HideAll();
        }

        private void HideAll()
        {
            for (int i = 0; i < subviews.Length; i++)
            {
                subviews[i].Hide();
            }
        }

        public void Show(int index, string spriteId)
        {
            // The orientation comes from the owning TileItem each time, so a rotated item shows
            // its subviews with the new placement on the next Show. An out-of-range index throws
            // IndexOutOfRangeException.
            subviews[index].Show(itemView.TileItem.Orientation, spriteId);
        }

        public void Hide(int index)
        {
            subviews[index].Hide();
        }

        public int Count
        {
            get
            {
                return subviews.Length;
            }
        }

        public Subview GetAt(int index)
        {
            return subviews[index];
        }

        /// <summary>
        /// Returns the first subview with a matching name, or null when none matches.
        /// </summary>
        public Subview GetSubviewByName(string name)
        {
            for (int i = 0; i < subviews.Length; i++)
            {
                if (name.EqualsString(subviews[i].Name))
                {
                    return subviews[i];
                }
            }

            return null;
        }

        /// <summary>
        /// The break means only the first subview with this name is hidden.
        /// </summary>
        public void Hide(string subviewName)
        {
            for (int i = 0; i < subviews.Length; i++)
            {
                if (subviewName.EqualsString(subviews[i].Name))
                {
                    subviews[i].Hide();
                    break;
                }
            }
        }

        /// <summary>
        /// Compares squared distances, which avoids a square root and keeps the same ordering.
        /// Because the comparison is strict, a tie keeps the lower index: with squared distances 4
        /// and 4 the result is 0. It returns -1 when there are no subviews.
        /// </summary>
        public int GetIndexOfNearestSubview(Vector3 characterPosition, ObjectOrientation orientation)
        {
            float minDistance = float.MaxValue;
            int minIndex = -1;
            for (int i = 0; i < Count; i++)
            {
                var subview = GetAt(i);
                var entry = subview.GetOrientationEntry(orientation);
                // Writing the local position is what makes .position below give the world position
                // for this orientation. Rotation is left unchanged, and the moved position stays
                // in place after the method returns.
                subview.ViewTransform.localPosition = entry.LocalPosition;
                float distance = (subview.ViewTransform.position - characterPosition).sqrMagnitude;
                if (distance < minDistance)
                {
                    minDistance = distance;
                    minIndex = i;
                }
            }

            return minIndex;
        }
    }
}
