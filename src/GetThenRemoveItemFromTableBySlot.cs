using Common;
using GoapBrain;

namespace Game
{
	/// <summary>
	/// Goal-planner action that takes an item from the first table named in the list that the
	/// remembered slot holds.
	/// </summary>
	[Group("Game.Table")]
	class GetThenRemoveItemFromTableBySlot : ComponentAction<Character>
	{
		private string[] objectNamesList;

		public NamedString slotId { get; set; }
		public NamedString objectNames { get; set; }
		[EditorHint("Selection")]
		public NamedString result { get; set; }

		public override GoapBrain.GoapResult Start(GoapBrain.GoapAgent agent)
		{
			base.Start(agent);

			// The pipe-separated name list is split once and reused on later runs.
			if (objectNamesList == null)
			{
				objectNamesList = objectNames.Value.Split('|');
			}

			// First get the slot
			CharacterSlot slot = CachedComponent.GetRememberedSlot(slotId.Value);
			Assertion.AssertNotNull(slot);

			// Names are tried in list order; the first match decides, and if none is found the
			// action fails.
			for (int i = 0; i < objectNamesList.Length; i++)
			{
				// Next get the object at that slot
				ObjectData objectData = slot.GetObject(objectNamesList[i]);
				if (objectData == null)
				{
					continue;
				}

				// Finally test if it's a table and perform the action on it
				Table table = objectData.GetComponent<Table>();
				Assertion.AssertNotNull(table, objectData.TileDataId);

				// Apply the action for real and store the result
				result.Value = table.GetThenRemoveItem(slot);
				return GoapResult.SUCCESS;
			}

			return GoapResult.FAILED;
		}
	}
}
