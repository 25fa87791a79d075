/*
 * Staff roster panel limited to characters carrying a Janitor component.
 */
namespace Game
{

	internal class JanitorPopulationDisplay : StaffPopulationDisplay<Janitor>
	{

	}

}
