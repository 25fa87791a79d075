/*
 * Copies the orthographic size of a named camera onto this object's camera every frame. The target
 * is looked up in Start, after every object's Awake has run, and the copy happens in Update.
 */
using UnityEngine;
using Common;

namespace Game
{
	[RequireComponent(typeof(Camera))]
	public class CameraImitator : AcademiaComponent
	{
		[SerializeField]
		private string targetCameraName;

		private Camera selfCamera;
		private Camera targetCamera;

		private void Awake()
		{
			Assertion.AssertNotEmpty(targetCameraName);

			selfCamera = GetComponent<Camera>();
		}

		private void Start()
		{
			targetCamera = targetCameraName.GetRequiredComponent<Camera>();
		}

		private void Update()
		{
			selfCamera.orthographicSize = targetCamera.orthographicSize;
		}
	}
}
