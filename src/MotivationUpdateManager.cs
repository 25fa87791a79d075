/*
 * Lazily created singleton that calls ExecuteUpdate on each Motivation registered with the generic
 * update manager.
 */
using Common;

namespace Game{
	public class MotivationUpdateManager : UpdateManager<Motivation>{
		private static MotivationUpdateManager INSTANCE = null;
		public static MotivationUpdateManager Instance{
			get{
				// On first access this creates a GameObject marked to survive scene loads and adds
				// this component to it.
				if(INSTANCE ==null){
					var go = new UnityEngine.GameObject("MotivationUpdateManager");
					go.AddComponent<DontDestroyOnLoadComponent>();
					INSTANCE = go.AddComponent<MotivationUpdateManager>();
				}
				return INSTANCE;
			}
		}

		private void Awake(){
			Init((motivation) => {
				motivation.ExecuteUpdate();
			});
		}
	}
}
