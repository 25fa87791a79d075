/*
 * Logs a reactive HP value that starts at 0 and rises by one on each left mouse release.
 */
using System;
using UniRx;
using UnityEngine;

namespace Game {
	class UniRxTest : MonoBehaviour {
		private ReactiveProperty<int> hp = new ReactiveProperty<int>();

		private void Awake() {
			hp.Subscribe(value => {
				Debug.Log("HP: "+value);
			});
			
			hp.Value = 0;
		}

		private void Update() {
			if(Input.GetMouseButtonUp(0)) {
				hp.Value++;
			}
		}
	}
}
