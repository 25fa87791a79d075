using Common;

namespace Game
{
	/// <summary>
	/// Typed query for the year level that new classroom zones get; ClassroomManager answers it.
	/// </summary>
	public class GetAutoYearLevel : QueryRequest
	{
	}
}
