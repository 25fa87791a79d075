using Common.Query;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Makes the TileConnectionLabelingManager beside it label rooms, and answers IsIndoor
	/// ("RoomLabel", "Timestamp" of a tile) and IsRoomLabelingSync (true once no fill runs). A
	/// finished fill sends OUTDOOR_LABELS_CHANGED, so the zones check their requirements again.
	/// </summary>
	[RequireComponent(typeof(TileConnectionLabelingManager))]
	internal class RoomLabelingManager : MonoBehaviour
	{
		private readonly RoomLabelingStrategy strategy = new RoomLabelingStrategy();
		private TileConnectionLabelingManager labeler;
		private bool labelingDone;

		/// <summary>
		/// The strategy is set here, before the labeler's Start takes it.
		/// </summary>
		private void Awake()
		{
			labeler = GetComponent<TileConnectionLabelingManager>();
			labeler.Strategy = strategy;
			QuerySystem.RegisterResolver("IsRoomLabelingSync", (IQueryRequest request) =>
			{
				return labeler.LabelingDone;
			});
			QuerySystem.RegisterResolver("IsIndoor", (IQueryRequest request) =>
			{
				return strategy.IsIndoor((int)request.GetParameter("RoomLabel"), (int)request.GetParameter("Timestamp"));
			});
		}

		private void Update()
		{
			bool done = labeler.LabelingDone;
			if (done && !labelingDone)
			{
				GameSignals.OUTDOOR_LABELS_CHANGED.Dispatch();
			}
			labelingDone = done;
		}

		private void OnDestroy()
		{
			QuerySystem.RemoveResolver("IsRoomLabelingSync");
			QuerySystem.RemoveResolver("IsIndoor");
		}
	}
}
