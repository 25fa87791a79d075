/*
 * Wraps a ProCamera2D camera so its position and zoom can be set directly, focused by signal, and
 * saved and loaded. WorldPosition and OrthographicSize carry the Persist attribute. Setting the
 * position moves the camera instantly and recentres the pan-and-zoom target, while setting the
 * size goes through ProCamera2D. Serialize and Deserialize hand the work to an instance writer and
 * loader built for this type.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using System.Collections;
using System.Xml;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game
{
	[RequireComponent(typeof(Camera))]
	[RequireComponent(typeof(ProCamera2D))]
	internal class WorldCamera : AcademiaComponent
	{
		private Transform selfTransform;
		private Camera selfCamera;
		private ProCamera2D proCamera;
		private ProCamera2DPanAndZoom panZoom;

		private InstanceWriter instanceWriter = new InstanceWriter(typeof(WorldCamera));
		private InstanceLoader loader = new InstanceLoader(typeof(WorldCamera));

		private void Awake()
		{
			selfTransform = transform;
			selfCamera = GetComponent<Camera>();
			proCamera = GetComponent<ProCamera2D>();
			// Unlike the camera and ProCamera2D, this component is not required by attribute, yet
			// the WorldPosition setter uses it.
			panZoom = GetComponent<ProCamera2DPanAndZoom>();

			GameSignals.SET_CAMERA_FOCUS.AddListener(SetFocus);
		}

		private void OnDestroy()
		{
			GameSignals.SET_CAMERA_FOCUS.RemoveListener(SetFocus);
		}

		private void SetFocus(ISignalParameters parameters)
		{
			WorldPosition = (Vector3)parameters.GetParameter("Position");
			// Zooms in to a size of at most 1: a size of 3 becomes 1, while 0.5 stays 0.5.
			OrthographicSize = Mathf.Min(OrthographicSize, 1.0f);
		}

		[Persist]
		public Vector3 WorldPosition
		{
			get { return proCamera.LocalPosition; }
			set
			{
				proCamera.MoveCameraInstantlyToPosition(value);
				panZoom.CenterPanTargetOnCamera(1);
			}
		}

		private IEnumerator SetWorldPosition(Vector3 position)
		{
			yield return null;
			proCamera.MoveCameraInstantlyToPosition(position);
		}

		[Persist]
		public float OrthographicSize
		{
			get { return selfCamera.orthographicSize; }
			set
			{
				proCamera.SetScreenSize(value);
			}
		}

		public override void Serialize(XmlWriter writer)
		{
			instanceWriter.WriteProperties(writer, this);
		}

		public override void Deserialize(SimpleXmlNode node)
		{
			loader.Load(node, this);
		}

	}
}
