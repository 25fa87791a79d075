/*
 * Inspector-set list of motivation effect bands for one named need.
 */
using Common;
using UnityEngine;

namespace Game{
	[System.Serializable]
	class NeedMotivationEffectConfigSet{

		[SerializeField] string need;

	 	[SerializeField] NeedMotivationEffectConfig[] configList;

		public string NeedName{
			get{
				return need;
			}
		}

		/// <summary>
		/// Returns the first band whose range holds needValue, with tolerant comparison at both
		/// ends, and null when none does. List order settles overlaps: with bands 0–50 and 50–100,
		/// a value of 50 gets the first band.
		/// </summary>
		public NeedMotivationEffectConfig Resolve(float needValue){
			for(int i = 0; i < configList.Length; ++i){
				NeedMotivationEffectConfig config = configList[i];
				if(Comparison.TolerantLesserThanOrEquals(config.MinValue, needValue) && Comparison.TolerantLesserThanOrEquals(needValue, config.MaxValue)){
					return config;
				}
			}
			return null;
		}
	}
}
