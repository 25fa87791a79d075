using Common;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A named particle effect on an object view, e.g. the sink's water. It is placed per
	/// object orientation; playing shows the effect object and stopping hides it (it starts
	/// hidden in the view).
	/// </summary>
	internal class ParticleEffectSubview : MonoBehaviour
	{
		[SerializeField]
		private string effectName;
		[SerializeField]
		private ObjectSubview.OrientationEntry[] orientations;

		private void Awake()
		{
			Assertion.AssertNotEmpty(effectName);
		}

		public string EffectName
		{
			get { return effectName; }
		}

		public void Play()
		{
			gameObject.Activate();
		}

		public void Stop()
		{
			gameObject.Deactivate();
		}

		/// <summary>
		/// Moves the effect to its place for the orientation; an orientation without an entry
		/// leaves it where it is.
		/// </summary>
		public void SetOrientation(ObjectOrientation orientation)
		{
			for (int i = 0; i < orientations.Length; i++)
			{
				if (orientation.TextId.EqualsString(orientations[i].Orientation))
				{
					transform.localPosition = orientations[i].LocalPosition;
					transform.SetLocalZEulerAngle(orientations[i].Rotation);
					return;
				}
			}
		}
	}
}
