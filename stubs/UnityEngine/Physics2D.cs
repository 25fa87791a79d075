// Stands in for the engine's 2D physics queries (Physics2D, CircleCollider2D): overlap tests against circle colliders.
namespace UnityEngine
{
    /// <summary>A circle collision shape centred on the object's position plus offset.</summary>
    public class CircleCollider2D : Collider2D
    {
        /// <summary>Radius in local units (scaled by the larger of the object's x/y scale).</summary>
        public float radius { get; set; } = 0.5f;
        /// <summary>Centre relative to the object's position.</summary>
        public Vector2 offset { get; set; }

        /// <summary>Whether the circle overlaps the probe circle at point.</summary>
        internal bool Overlaps(Vector2 point, float probeRadius)
        {
            Vector3 scale = transform.LossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y)) + probeRadius;
            return ((Vector2)transform.position + offset - point).sqrMagnitude <= r * r;
        }
    }

    /// <summary>2D physics queries.</summary>
    public static class Physics2D
    {
        /// <summary>Fills results with the enabled circle colliders on active objects of the masked layers overlapping the circle; returns how many.</summary>
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
        {
            int count = 0;
            foreach (GameObject go in World.objects)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Collider2D collider in go.GetComponents<Collider2D>())
                {
                    if (count < results.Length && collider.enabled && collider is CircleCollider2D circle && circle.Overlaps(point, radius))
                    {
                        results[count++] = collider;
                    }
                }
            }
            return count;
        }
    }
}
