/*
 * Priority kinds for a pack, numbered from zero in declaration order: None is 0 and the default,
 * Permanent is 2, and Active follows at 3.
 */
namespace SyvaVan.Common.Enums
{
    public enum PackPriorityEnum
    {
        None,
        Temporary,
        Permanent,

        // Members the client's screens of other versions name.
        Active,
        Amber,
        Blue,
        Emergency,
        Expedite,
        High,
        Low,
        Medium,
        NO,
        Normal,
        Override,
        Quarantined,
        Red,
        Regular,
        Routine,
        Standard,
        Stat,
        Urgent,
        UrgentTheatre,
        VeryUrgent,
        YES
    }
}
