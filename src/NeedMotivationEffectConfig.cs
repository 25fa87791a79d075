/*
 * Inspector-set band of a need's value, from minValue to maxValue, with a description and a
 * motivation effect that is negative when the need lowers motivation.
 */
using UnityEngine;

namespace Game{
	[System.Serializable]
	class NeedMotivationEffectConfig{

		[SerializeField] float minValue;
		[SerializeField] float maxValue;

		[SerializeField]
		string description;

		[Tooltip("Specify negative for negative effect to motivation.")]
		[SerializeField]
		int effect;

		public float MinValue{
			get{
				return minValue;
			}
		}

		public float MaxValue{
			get{
				return maxValue;
			}
		}

		public string Description{
			get{
				return description;
			}
		}

		public int Effect{
			get{
				return effect;
			}
		}
	}
}
