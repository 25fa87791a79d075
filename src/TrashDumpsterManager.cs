using Common.Signal;

namespace Game
{
	/// <summary>
	/// Maps dumpster objects to TrashDumpster instances and saves them; the trash truck's collection
	/// empties every dumpster.
	/// </summary>
	internal class TrashDumpsterManager : ObjectDataToClassMapper<TrashDumpster>
	{
		protected override void Awake()
		{
			base.Awake();
			AddSignalListener(GameSignals.START_TRASH_COLLECTION, OnStartTrashCollection);
		}

		private void OnStartTrashCollection(ISignalParameters parameters)
		{
			foreach (TrashDumpster dumpster in Instances)
			{
				dumpster.RemoveContent(dumpster.Content);
			}
		}
	}
}
