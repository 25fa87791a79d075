/*
 * Setting ToggleValue applies one of two inspector-set lists of object and active-state pairs:
 * onItems for true, offItems for false.
 */
using UnityEngine;
using Academia;

namespace Game
{
	public class SetActiveItemsOnToggle : MonoBehaviour
	{
		/// <summary>
		/// One entry holds the object to change and the active state to give it.
		/// </summary>
		[System.Serializable]
		class SetActiveItem
		{
			[SerializeField] GameObject target;
			[SerializeField] bool active;

			public GameObject Target{get{return target;}}
			public bool Active{get{return active;}}
		}

		[SerializeField] SetActiveItem[] onItems;
		[SerializeField] SetActiveItem[] offItems;

		public bool ToggleValue {
			set {
				if (value)
				{
					Apply(onItems);
				} else {
					Apply(offItems);
				}
			}
		}

		void Apply(SetActiveItem[] items)
		{
			// Entries apply in order, so a later entry for the same object wins.
			for (int i = 0; i < items.Length; ++i)
			{
				SetActiveItem item = items[i];
				item.Target.SetActive(item.Active);
			}
		}
	}
}
