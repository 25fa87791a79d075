using UnityEngine;

namespace Game
{
	/// <summary>
	/// The particle effects of an object view, found by name.
	/// </summary>
	internal class ParticleEffectSubviewCollection : MonoBehaviour
	{
		[SerializeField]
		private ParticleEffectSubview[] effects;

		/// <summary>
		/// The effect with the name, or null when the view has none.
		/// </summary>
		public ParticleEffectSubview Get(string effectName)
		{
			for (int i = 0; i < effects.Length; i++)
			{
				if (effectName.EqualsString(effects[i].EffectName))
				{
					return effects[i];
				}
			}
			return null;
		}
	}
}
