/*
 * At Awake, gives the canvas the camera that UnityUtils resolves from cameraName and deactivates
 * the canvas's previous camera if that was a different one. If no camera is found, the canvas
 * keeps its current camera.
 */
using UnityEngine;
using Common;

namespace Game
{
	public class CanvasCameraResolver : MonoBehaviour
	{
		[SerializeField] Canvas canvas;
		[SerializeField] string cameraName;

		void Awake()
		{
			Assertion.AssertNotNull(canvas);
			Assertion.AssertNotEmpty(cameraName);

			Camera cam = UnityUtils.GetComponent<Camera>(cameraName);
			if (cam != null)
			{
				if (canvas.worldCamera != null && canvas.worldCamera != cam)
				{
					canvas.worldCamera.gameObject.SetActive(false);
				}
				canvas.worldCamera = cam;
			}
		}
	}
}
