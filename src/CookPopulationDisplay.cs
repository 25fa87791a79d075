/*
 * Staff roster panel limited to characters carrying a Cook component, with no extra behaviour.
 */
namespace Game
{

	internal class CookPopulationDisplay : StaffPopulationDisplay<Cook>
	{

	}

}
