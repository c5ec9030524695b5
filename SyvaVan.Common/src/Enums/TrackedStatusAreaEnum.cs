/*
 * Tracked status areas with explicit numbers; zero is NotDefined, so a default or uninitialised
 * value reads as no defined area rather than any real one.
 */
namespace SyvaVan.Common.Enums
{
    public enum TrackedStatusAreaEnum
    {
        NotDefined = 0,
        NvalneNixablePack = 1,
        OutOfCirculation = 2,
        InOffice = 3,
        General = 4,
        WashArea = 5,
        StorageCabinetArea = 6,
        IAPArea = 7,
        AutoclaveArea = 8,
        DespatchArea = 9,
        OffSite = 10,
        TheatreArea = 11,

        // Members the client's screens of other versions name.
        Breakdown = 12,
        CleaningPriorToDecon = 13,
        Dispatch = 14,
        Production = 15,
        Returns = 16,
        SLA = 17,
        Sterilisation = 18
    }
}
