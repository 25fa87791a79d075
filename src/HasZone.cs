using Common;
using GoapBrain;
using Common.Utils;
using Common.Query;

namespace Game
{
	/// <remarks>
	/// Given a zone as type, this condition resolves whether there is
	/// at least one usable zone of that type.
	/// </remarks>
	[Group("Game.Zone")]
	class HasZone : GoapBrain.ConditionResolver
	{
		private SimpleList<Zone> zones;

		public NamedString zoneId { get; set; }

		protected override bool Resolve(GoapAgent agent)
		{
			if (null == zones)
			{
				zones = ZoneManager.GetZonesOfType(zoneId.Value);
			}

			// The lookup may return null. In that case the condition is false.
			if (null == zones) return false;

			for (int i = 0; i < zones.Count; i++)
			{
				var zone = zones[i];
				// True as soon as any zone of the type is usable.
				if (!zone.IsUsable) continue;

				return true;
			}

			return false;
		}
	}
}
