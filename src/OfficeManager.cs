namespace Game
{
	/// <summary>
	/// The office (principal's room) manager, saved with the game; nothing of the office is
	/// persisted yet.
	/// </summary>
	internal class OfficeManager : AcademiaComponent
	{
	}
}
