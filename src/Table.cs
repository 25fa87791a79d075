using UnityEngine;

namespace Game
{
	/// <summary>
	/// A canteen table. Items are put on the place (ObjectSubview subview) nearest to the
	/// character and taken back from the place nearest to a slot; each place holds one item.
	/// </summary>
	internal class Table : ObjectDataClassAdapter
	{
		private const char SEPARATOR = '|';

		private ObjectSubview objectSubview;
		// The item id on each place, null where the place is empty; it is also the sprite shown.
		private string[] items = new string[0];

		public void PutOnTable(string itemName, Vector3 characterPosition)
		{
			int index = objectSubview.GetIndexOfNearestSubview(characterPosition, ObjectData.Orientation);
			items[index] = itemName;
			objectSubview.Show(index, itemName);
		}

		/// <summary>
		/// Returns the item on the place nearest to the slot (null when that place is empty) and
		/// clears the place.
		/// </summary>
		public string GetThenRemoveItem(CharacterSlot slot)
		{
			int index = objectSubview.GetIndexOfNearestSubview(slot.Tile.Cell.CenterWorldPosition, ObjectData.Orientation);
			string item = items[index];
			items[index] = null;
			objectSubview.Hide(index);
			return item;
		}

		/// <summary>
		/// The items of the places in order, separated by '|'; an empty place is empty text.
		/// </summary>
		[Persist]
		public string Items
		{
			get { return string.Join(SEPARATOR.ToString(), items); }
			set { items = value.Split(SEPARATOR); }
		}

		/// <summary>
		/// Binding the object sizes the places to the view's subviews and shows the items held
		/// (loaded ones included).
		/// </summary>
		public override ObjectData ObjectData
		{
			get { return base.ObjectData; }
			set
			{
				base.ObjectData = value;

				objectSubview = ObjectData.View.GetComponent<ObjectSubview>();
				Assertion.AssertNotNull(objectSubview);
				System.Array.Resize(ref items, objectSubview.Count);
				for (int i = 0; i < items.Length; ++i)
				{
					if (string.IsNullOrEmpty(items[i]))
					{
						items[i] = null;
					}
					else
					{
						objectSubview.Show(i, items[i]);
					}
				}
			}
		}
	}
}
