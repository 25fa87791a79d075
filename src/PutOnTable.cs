using Common;
using GoapBrain;

namespace Game
{
	[Group("Game.Table")]
	class PutOnTable : ComponentAction<Character>
	{
		private string[] possibleObjectsList;

		public NamedString slotId { get; set; }
		public NamedString itemName { get; set; }
		public NamedString possibleObjects { get; set; }

		/// <summary>
		/// Puts the item on a table at the remembered slot, placed at the character's centre.
		/// </summary>
		public override GoapResult Start(GoapAgent agent)
		{
			base.Start(agent);

			// First get the slot
			CharacterSlot slot = CachedComponent.GetRememberedSlot(slotId.Value);
			Assertion.AssertNotNull(slot);

			// Next get the object at that slot
			ObjectData objectData = ResolveObjectData(slot);
			if (objectData == null)
			{
				return GoapResult.FAILED;
			}

			// Finally get the table and perform the action on it
			Table table = objectData.GetComponent<Table>();

			// Apply the action for real
			table.PutOnTable(itemName.Value, CachedComponent.CenterPosition);
			return GoapResult.SUCCESS;
		}

		/// <summary>
		/// Returns the first listed object present at the slot, in list order, or null if none is.
		/// </summary>
		private ObjectData ResolveObjectData(CharacterSlot slot)
		{
			Assertion.AssertNotEmpty(possibleObjects.Value);

			// The split is cached on first use, so a later change to possibleObjects is not picked
			// up.
			if (possibleObjectsList == null)
			{
				possibleObjectsList = possibleObjects.Value.Split('|');
			}

			for (int i = 0; i < possibleObjectsList.Length; i++)
			{
				ObjectData objectData = slot.GetObject(possibleObjectsList[i]);
				if (objectData != null)
				{
					return objectData;
				}
			}

			return null;
		}
	}
}
