using Common;

namespace Game
{
	/// <summary>
	/// Typed query for the number of detention rooms; ClassroomManager answers it.
	/// </summary>
	public class GetDetentionRoomCount : QueryRequest
	{
		/// <summary>
		/// The request carries no data, so one shared instance serves every caller.
		/// </summary>
		public static readonly GetDetentionRoomCount INSTANCE = new GetDetentionRoomCount();
	}
}
