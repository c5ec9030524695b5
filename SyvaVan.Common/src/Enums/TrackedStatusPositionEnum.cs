/*
 * Positions numbered 0 to 11 in listed order; zero is WashAreaReceived, so an unset value reads as
 * that position.
 */
namespace SyvaVan.Common.Enums
{
    public enum TrackedStatusPositionEnum
    {
        WashAreaReceived = 0,
        WashAreaInspection = 1,
        InWasher = 2,
        Washed = 3,
        StorageCabinet = 4,
        IAPPacking = 5,
        IAPPacked = 6,
        InAutoclave = 7,
        Autoclaved = 8,
        InDespatch = 9,
        InTransitToSSD = 10,
        ExpectedReturnToSSD = 11
    }
}
