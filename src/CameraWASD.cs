/*
 * Pans the world camera with the WASD or arrow keys, scaled by the delta time of the UI timeline,
 * and lets Comma, Period and Slash lower, raise or reset the pan speed. The per-frame step is not
 * run from Update; instead it is handed to an InputProcessor in Awake.
 */
using UnityEngine;
using Common.Time;
using Common.Utils;

namespace Game
{
	public class CameraWASD : MonoBehaviour
	{
		private WorldCamera worldCamera;

		[SerializeField]
		private InputProcessor inputProcessor;

		/// <summary>
		/// Slash restores both speeds to this value, which differs from the 10 that the serialized
		/// speeds start at.
		/// </summary>
		private float DEFAULT_SPEED = 5f;

		[SerializeField]
		private float xSpeed = 10.0f;
		[SerializeField]
		private float ySpeed = 10.0f;

		private TimeReference timeReference;
		private Vector3 position;


		void Awake()
		{
			worldCamera = GetComponent<WorldCamera>();
			timeReference = TimeReferencePool.GetInstance().Get("UiTimeline");

			inputProcessor.SetInputProcess(ExecuteUpdate);
		}

		private void ExecuteUpdate()
		{
			// Each held key moves the camera by speed times delta; for example, W with ySpeed 10
			// and a delta of 0.02 moves it up by 0.2. Opposite keys held together cancel out,
			// because each step reads the position the previous step wrote.
			float delta = timeReference.DeltaTime;
			if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
			{
				position.Set(worldCamera.WorldPosition.x, worldCamera.WorldPosition.y + ySpeed * delta, worldCamera.WorldPosition.z);
				worldCamera.WorldPosition = position;
			}
			if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
			{
				position.Set(worldCamera.WorldPosition.x - xSpeed * delta, worldCamera.WorldPosition.y, worldCamera.WorldPosition.z);
				worldCamera.WorldPosition = position;
			}
			if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
			{
				position.Set(worldCamera.WorldPosition.x, worldCamera.WorldPosition.y - ySpeed * delta, worldCamera.WorldPosition.z);
				worldCamera.WorldPosition = position;
			}
			if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
			{
				position.Set(worldCamera.WorldPosition.x + xSpeed * delta, worldCamera.WorldPosition.y, worldCamera.WorldPosition.z);
				worldCamera.WorldPosition = position;
			}

			// Only one speed key acts per call, checked in the order Comma, Period, Slash, and
			// each call while it is held changes both speeds by 0.1.
			if (Input.GetKey(KeyCode.Comma))
			{
				xSpeed -= 0.1f;
				ySpeed -= 0.1f;
			}
			else if (Input.GetKey(KeyCode.Period))
			{
				xSpeed += 0.1f;
				ySpeed += 0.1f;
			}
			else if (Input.GetKey(KeyCode.Slash))
			{
				xSpeed = DEFAULT_SPEED;
				ySpeed = DEFAULT_SPEED;
			}
		}
	}
}
