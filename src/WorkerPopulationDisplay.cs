/*
 * Staff roster panel limited to characters carrying a Worker component.
 */
namespace Game
{

	internal class WorkerPopulationDisplay : StaffPopulationDisplay<Worker>
	{

	}


}
