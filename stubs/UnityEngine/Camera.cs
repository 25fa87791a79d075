// Stands in for the engine's camera and screen (Camera, Screen): an orthographic camera's screen/world maths.
namespace UnityEngine
{
    /// <summary>The game window's size in pixels.</summary>
    public static class Screen
    {
        /// <summary>Width in pixels.</summary>
        public static int width { get; internal set; } = 1920;
        /// <summary>Height in pixels.</summary>
        public static int height { get; internal set; } = 1080;
    }

    /// <summary>An orthographic camera looking along +z, unrotated, filling the screen.</summary>
    public sealed class Camera : Behaviour
    {
        /// <summary>Half the view's height in world units (zoom).</summary>
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The screen point (pixels, origin bottom left; z = distance ahead) as a world position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3(
                eye.x + (position.x / Screen.width * 2f - 1f) * halfWidth,
                eye.y + (position.y / Screen.height * 2f - 1f) * halfHeight,
                eye.z + position.z);
        }

        /// <summary>The world position as a screen point (pixels, origin bottom left; z = distance ahead).</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            float halfHeight = orthographicSize;
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3(
                ((position.x - eye.x) / halfWidth + 1f) / 2f * Screen.width,
                ((position.y - eye.y) / halfHeight + 1f) / 2f * Screen.height,
                position.z - eye.z);
        }
    }
}
