/*
 * Registers each character with a shared processor that calls Process. Each call has a chance of
 * processChance to show a bubble naming the first need, in index order, that is at danger level.
 */
using UnityEngine;

namespace Game {
	class NeedThoughtHandler : AcademiaComponent {
		[SerializeField]
		private ThoughtBubbleHandler thoughtBubble;

		[SerializeField]
		private float processChance = 0.1f;
		
		private CharacterNeeds needs;
		
		private void Awake() {
			Assertion.AssertNotNull(thoughtBubble);
			needs = GetComponent<CharacterNeeds>();
			Assertion.AssertNotNull(needs);
			NeedThoughtHandlerProcessor.Instance.Add(this);
		}

		private void OnDestroy() {
			NeedThoughtHandlerProcessor.Instance.Remove(this);
		}

		public void Process() {
			// With the default of 0.1, about one call in ten goes on to check the needs.
			if(Random.value > processChance) {
				return;
			}
			for(var i = 0; i < needs.Count; i++) {
				var need = needs.GetNeedAt(i);
				if(need.IsDangerLevel) {
					thoughtBubble.Show(need.Name);
					break;
				}
			}
		}
	}
}
