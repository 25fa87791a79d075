using Common;

namespace Game
{
	/// <summary>
	/// Typed query returning the ZoneManager, which registers itself as the provider.
	/// </summary>
	public class GetZoneManager : QueryRequest
	{
	}
}
