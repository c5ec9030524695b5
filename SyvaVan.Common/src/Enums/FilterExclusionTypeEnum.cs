/*
 * How a filter treats matching records, with explicit values; Exclude is zero, so it is the
 * default for an unset field.
 */
namespace SyvaVan.Common.Enums
{
    public enum FilterExclusionTypeEnum
    {
        Exclude = 0,
        Include = 1,
        Only = 2,

        // Members the client's screens of other versions name.
        AdHocRecordsOnly = 3,
        AutoCycle = 4,
        Both = 5,
        ExcludeAdHocRecords = 6,
        ExcludeAdhoc = 7,
        ExcludeAll = 8,
        ExcludeDecontaminatedItems = 9,
        ExcludeNoneVoiding = 10,
        ExclusiveOnly = 11,
        NoExclusion = 12,
        NoFilter = 13
    }
}
