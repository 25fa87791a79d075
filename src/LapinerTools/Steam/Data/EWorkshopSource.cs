/*
 * Enum with three workshop sources: PUBLIC, SUBSCRIBED and OWNED, in that declared order.
 */
namespace LapinerTools.Steam.Data
{
    public enum EWorkshopSource { PUBLIC, SUBSCRIBED, OWNED }
} // namespace LapinerTools.Steam.Data
