/*
 * Names the new positions a non-conformance can be given, numbered implicitly from zero in
 * declaration order, so ReturnToSSDWashArea is 13 and Dismantle is 14, and reordering members
 * changes any stored numbers.
 */
namespace SyvaVan.Common.Enums
{
    public enum NonConformNewPositionEnum
    {
        LeaveInCurrentPosition,
        RemoveFromCirculation,
        NonConformanceArea,
        InOffice,
        WashArea,
        IAPBeforePacking,
        IAPAfterPacking,
        DespatchArea,
        LeaveOnTrolley,
        RemoveFromTrolley,
        AwayForService,
        AwayForRepair,
        OffSite,
        ReturnToSSDWashArea,

        // Members the client's screens of other versions name.
        Dismantle,
        MinicleanReturn,
        None,
        Other,
        StandardClean,
        TrayBuild,
        TrayBuildReturn,
        WriteOff
    }
}
