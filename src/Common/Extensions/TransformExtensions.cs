using UnityEngine;

namespace Common
{
    /// <summary>
    /// Set one component of a transform's position, scale or rotation.
    /// </summary>
    public static class TransformExtensions
    {
        /// <summary>
        /// Sets the world position's x.
        /// </summary>
        public static void SetXPosition(this Transform transform, float x)
        {
            Vector3 position = transform.position;
            position.x = x;
            transform.position = position;
        }

        /// <summary>
        /// Sets the world position's z.
        /// </summary>
        public static void SetZPosition(this Transform transform, float z)
        {
            Vector3 position = transform.position;
            position.z = z;
            transform.position = position;
        }

        /// <summary>
        /// Sets the local scale's x.
        /// </summary>
        public static void SetXScale(this Transform transform, float x)
        {
            Vector3 scale = transform.localScale;
            scale.x = x;
            transform.localScale = scale;
        }

        /// <summary>
        /// Sets the local scale's y.
        /// </summary>
        public static void SetYScale(this Transform transform, float y)
        {
            Vector3 scale = transform.localScale;
            scale.y = y;
            transform.localScale = scale;
        }

        /// <summary>
        /// Sets the local rotation's z angle in degrees.
        /// </summary>
        public static void SetLocalZEulerAngle(this Transform transform, float angle)
        {
            Vector3 angles = transform.localEulerAngles;
            angles.z = angle;
            transform.localEulerAngles = angles;
        }

        /// <summary>
        /// Sets the local rotation's y angle in degrees.
        /// </summary>
        public static void SetLocalYEuler(this Transform transform, float angle)
        {
            Vector3 angles = transform.localEulerAngles;
            angles.y = angle;
            transform.localEulerAngles = angles;
        }
    }
}
