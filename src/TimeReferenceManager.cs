/*
 * Registers the world and UI timelines, under these names, in the shared time reference pool on
 * Awake.
 */
using UnityEngine;
using Common.Time;

namespace Game {
	internal class TimeReferenceManager : MonoBehaviour {

		public const string WORLD = "WorldTimeline";
		public const string UI = "UiTimeline";

		TimeReferencePool pool;

		void Awake() {
			pool = TimeReferencePool.GetInstance();
			pool.Add(WORLD);
			pool.Add(UI);
		}
	}
}
