/*
 * Provides a lazily created singleton that persists across scene loads and runs ExecuteUpdate on
 * each registered bubble whose GameObject is active in the hierarchy. A bubble on an inactive
 * object therefore does not count down.
 */
using Common;
using UnityEngine;

namespace Game {
	public class ThoughtBubbleUpdateManager : UpdateManager<ThoughtBubbleHandler> {
		private static ThoughtBubbleUpdateManager INSTANCE = null;
		
		public static ThoughtBubbleUpdateManager Instance {
			get {
				if(INSTANCE == null) {
					var go = new GameObject("ThoughtBubbleUpdateManager");
					go.AddComponent<DontDestroyOnLoadComponent>();
					INSTANCE = go.AddComponent<ThoughtBubbleUpdateManager>();
				}
				return INSTANCE;
			}
		}

		private void Awake() {
			Init(handler => {
				if(handler.gameObject.activeInHierarchy) {
					handler.ExecuteUpdate();
				}
			});
		}
	}
}
