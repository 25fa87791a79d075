using Common;
using GoapBrain;
using Common.Utils;
using Common.Math;

namespace Game
{
	/// <remarks>
	///	The purpose of this condition is to check whether there is gendered zone
	/// equivalence. It checks whether a gendered zone has usable object tiles and 
	/// matches gender of the character. 
	/// </remarks>
	[Group("Game.Zone")]
	public class HasGenderedZone : GoapBrain.ComponentConditionResolver<Game.Character>
	{
		private SimpleList<Zone> zones;

		public NamedString zoneId { get; set; }

		protected override bool Resolve(GoapAgent agent)
		{
			base.Resolve(agent);

			if (null == zones)
			{
				zones = ZoneManager.GetZonesOfType(zoneId.Value);
			}

			if (null == zones) return false;

			for (int i = 0; i < zones.Count; i++)
			{
				var zone = zones[i];
				if (!zone.IsUsable) continue;

				// True only for a usable zone whose gender rules allow the character.
				if (zone.IsAllowed(CachedComponent.Gender)) return true;
			}

			return false;
		}
	}
}
