// Stands in for ProCamera2D's camera and its pan-and-zoom extension: the position and zoom calls the game makes.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    /// <summary>Drives the Camera on its object. With no targets to follow, the camera stays where it is put.</summary>
    public class ProCamera2D : MonoBehaviour
    {
        /// <summary>The camera's local position.</summary>
        public Vector3 LocalPosition
        {
            get { return transform.localPosition; }
        }

        /// <summary>Puts the camera at x and y at once, keeping its z.</summary>
        public void MoveCameraInstantlyToPosition(Vector2 cameraPos)
        {
            transform.position = new Vector3(cameraPos.x, cameraPos.y, transform.position.z);
        }

        /// <summary>Sets the orthographic size (half the view's height in world units).</summary>
        public void SetScreenSize(float newSize)
        {
            GetComponent<Camera>().orthographicSize = newSize;
        }
    }

    /// <summary>
    /// Pans and zooms by pointer. The real one moves a pan target that the camera follows; the
    /// stand-in camera follows nothing, so it keeps no target.
    /// </summary>
    public class ProCamera2DPanAndZoom : MonoBehaviour
    {
        /// <summary>Moves the pan target onto the camera; with no target there is nothing to move.</summary>
        public void CenterPanTargetOnCamera(float interpolant)
        {
        }
    }
}
