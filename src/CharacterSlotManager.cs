using Common.Math;
using Common.Query;
using Common.Signal;

namespace Game
{
	/// <summary>
	/// Keeps the character slots of the placed objects: every layout cell flagged
	/// CHARACTER_SLOT gets the CharacterSlot of its tile, shared by all objects using that tile.
	/// Answers GetCharacterSlotAtTilePosition ("TilePosition"), null where there is no slot.
	/// </summary>
	internal class CharacterSlotManager : SignalHandlerAcademiaComponent
	{
		private readonly IntVec2Dictionary<CharacterSlot> slotMap = new IntVec2Dictionary<CharacterSlot>();

		protected override void Awake()
		{
			base.Awake();
			AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
			AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
			QuerySystem.RegisterResolver("GetCharacterSlotAtTilePosition", (IQueryRequest request) =>
			{
				CharacterSlot slot;
				slotMap.TryGet(request.GetParameter("TilePosition") as IntVector2, out slot);
				return slot;
			});
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			QuerySystem.RemoveResolver("GetCharacterSlotAtTilePosition");
		}

		/// <summary>
		/// Worker tasks and dismantle markers are not usable objects, so they get no slots.
		/// </summary>
		private void OnObjectAdded(ISignalParameters parameters)
		{
			ObjectData objectData = parameters.GetParameter("ObjectData") as ObjectData;
			if (objectData.IsTask)
			{
				return;
			}

			TileGrid grid = TileUtils.ResolveTileGrid();
			TileItemLayout layout = objectData.RotatedLayout;
			for (int x = 0; x < layout.Width; ++x)
			{
				for (int y = 0; y < layout.Height; ++y)
				{
					int flagValue = layout.GetFlagValue(x, y);
					if ((flagValue & TileItemLayout.CHARACTER_SLOT) == 0)
					{
						continue;
					}
					Tile tile = grid.GetTile(objectData.MinPos.x + x, objectData.MinPos.y + y);
					if (tile == null)
					{
						continue;
					}

					CharacterSlot slot;
					if (!slotMap.TryGet(tile.Position, out slot))
					{
						slot = new CharacterSlot(tile);
						slotMap.Add(tile.Position, slot);
					}
					slot.AddEntry(objectData, flagValue);
					objectData.AddCharacterSlot(slot);
				}
			}
		}

		/// <summary>
		/// A slot left without objects is dropped.
		/// </summary>
		private void OnObjectRemoved(ISignalParameters parameters)
		{
			ObjectData objectData = parameters.GetParameter("ObjectData") as ObjectData;
			if (objectData.IsTask || objectData.Slots == null)
			{
				return;
			}

			foreach (CharacterSlot slot in objectData.Slots)
			{
				slot.RemoveEntry(objectData.ObjectId, objectData.TileDataId);
				if (slot.IsEmpty)
				{
					slotMap.Remove(slot.Position);
				}
			}
			objectData.ClearSlots();
		}
	}
}
