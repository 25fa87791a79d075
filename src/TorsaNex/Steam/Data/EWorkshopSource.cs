namespace TorsaNex.Steam.Data
{
    /// <summary>
    /// Selects which set of workshop mods is listed.
    /// </summary>
    public enum EWorkshopSource { PUBLIC, SUBSCRIBED, OWNED }
} // namespace TorsaNex.Steam.Data
