using UnityEngine;

namespace Common
{
    /// <summary>
    /// The pointer's position in the world as seen through a camera.
    /// </summary>
    public class CameraPointerInput : MonoBehaviour
    {
        [SerializeField]
        private Camera referenceCamera;

        private void Awake()
        {
            Assertion.AssertNotNull(referenceCamera);
        }

        public Vector3 PointerWorldPosition
        {
            get { return referenceCamera.ScreenToWorldPoint(UnityEngine.Input.mousePosition); }
        }
    }
}
