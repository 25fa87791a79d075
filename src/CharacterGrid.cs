using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	/// <summary>
	/// A grid of pooled CharacterEntryDisplays, one per character. An entry is selected through
	/// its Toggle.
	/// </summary>
	public class CharacterGrid : MonoBehaviour
	{
		[SerializeField]
		private PrefabManager pool;
		[SerializeField]
		private string prefabName;
		[SerializeField]
		private RectTransform contentRoot;

		private readonly Dictionary<Character, CharacterEntryDisplay> entries = new Dictionary<Character, CharacterEntryDisplay>();

		private void Awake()
		{
			Assertion.AssertNotNull(pool);
			Assertion.AssertNotEmpty(prefabName);
			Assertion.AssertNotNull(contentRoot);
		}

		public void Add(Character character)
		{
			GameObject entryObject = pool.Request(prefabName);
			entryObject.transform.SetParent(contentRoot);
			// SetParent keeps world scale, so the scale is reset under the new parent.
			entryObject.transform.localScale = VectorUtils.ONE;

			CharacterEntryDisplay entry = entryObject.GetComponent<CharacterEntryDisplay>();
			entry.UpdateDisplay(character);
			entries[character] = entry;
		}

		/// <summary>
		/// Entries go back to the pool unselected.
		/// </summary>
		public void Clear()
		{
			ClearSelection();
			foreach (CharacterEntryDisplay entry in entries.Values)
			{
				entry.GetComponent<SwarmItem>().Recycle();
			}
			entries.Clear();
		}

		/// <summary>
		/// Switching the entry's toggle on runs what the toggle is wired to, e.g. announcing the
		/// selection.
		/// </summary>
		public void Select(Character character)
		{
			entries[character].GetComponent<Toggle>().isOn = true;
		}

		public void ClearSelection()
		{
			foreach (CharacterEntryDisplay entry in entries.Values)
			{
				entry.GetComponent<Toggle>().isOn = false;
			}
		}
	}
}
