/*
 * Runs one coroutine that calls Process on each registered NeedThoughtHandler, one handler per
 * frame. The processor is created on first access as a GameObject that persists across scene
 * loads. Add and Remove only queue requests. The map changes only at the start of a pass and never
 * while it is being enumerated, because the loop yields between handlers.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using Common.Utils;
using UnityEngine;

namespace Game {
	class NeedThoughtHandlerProcessor : AcademiaComponent{
		private static NeedThoughtHandlerProcessor INSTANCE = null;
		public static NeedThoughtHandlerProcessor Instance {
			get {
				// Creates the host object on first use, so the first handler to register in Awake
				// brings the processor into being.
				if(INSTANCE == null) {
					var go = new GameObject("NeedThoughtHandlerProcessor");
					INSTANCE = go.AddComponent<NeedThoughtHandlerProcessor>();
				}
				return INSTANCE;
			}
		}
		
		private SimpleList<NeedThoughtHandler> addList = new SimpleList<NeedThoughtHandler>();
		private SimpleList<NeedThoughtHandler> removeList = new SimpleList<NeedThoughtHandler>();

		private Dictionary<int,NeedThoughtHandler> handlerMap = new Dictionary<int, NeedThoughtHandler>();
		
		private void Awake() {
			DontDestroyOnLoad(gameObject);
		}

		private void Start() {
			StartCoroutine(DoInfiniteProcess());
		}

		private IEnumerator DoInfiniteProcess() {
			while(Application.isPlaying) {
				// Additions go first so a handler both added and removed within one cycle is not
				// left in the map.
				AddNewEntries();
				RemoveEntries();
				
				// A pass over N handlers takes N frames plus one. Adds and removes queued during a
				// pass wait for the next pass.
				foreach(var entry in handlerMap) {
					entry.Value.Process();
					yield return null;
				}
				yield return null;
			}
		}

		private void AddNewEntries() {
			var count = addList.Count;
			for(var i = 0; i < count; i++) {
				var entry = addList[i];
				int instanceId = entry.GetInstanceID();
				// Registering the same handler twice, or registering one that is already in the
				// map, fails this assertion.
				Assertion.Assert(!handlerMap.ContainsKey(instanceId));
				handlerMap[instanceId] = entry;
			}
			addList.Clear();
		}

		private void RemoveEntries() {
			var count = removeList.Count;
			for(var i = 0; i < count; i++) {
				var entry = removeList[i];
				int instanceId = entry.GetInstanceID();
				handlerMap.Remove(instanceId);
			}
			removeList.Clear();
		}

		public void Add(NeedThoughtHandler handler) {
			addList.Add(handler);
		}
		
		public void Remove(NeedThoughtHandler handler) {
			removeList.Add(handler);
		}
	}
}
