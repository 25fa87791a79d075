/*
 * Starts a coroutine that nests itself 1000 levels deep. It logs each decremented value on the way
 * down and each child's stored value as the levels return.
 */
using System.Collections;
using UnityEngine;

namespace Game {
	public class TestCoroutineRecursion : MonoBehaviour {
		private void Start() {
			StartCoroutine(DoRecursion(1000,holder));
		}
		
		private IEnumerator DoRecursion(int value, ValueHolder previousValue) {
			previousValue.Value = value;
			
			if(value > 0) {
				value--;
				Debug.Log("Value: "+value);
				var previousHolder = new ValueHolder();
				// Unity finishes the nested coroutine before continuing here. The child stores its
				// own value, so the outermost call logs "Previous: 999" last.
				yield return DoRecursion(value,previousHolder);
				Debug.Log("Previous: "+previousHolder.Value);
			}
		}

		private class ValueHolder {
			private int value;

			public int Value {
				get { return value; }
				set { this.value = value; }
			}
		}
		
		private ValueHolder holder = new ValueHolder();
	}
}
