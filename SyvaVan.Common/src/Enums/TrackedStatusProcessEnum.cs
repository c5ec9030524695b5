/*
 * Process stages numbered 0 to 11; NotSet is zero, so a default or uninitialised value reads as
 * not set.
 */
namespace SyvaVan.Common.Enums
{
    public enum TrackedStatusProcessEnum
    {
        NotSet = 0,
        OutOfCirculation = 1,
        PreReturn = 2,
        WashArea = 3,
        StorageCabinet = 4,
        PrePacking = 5,
        Packing = 6,
        PostPacking = 7,
        PreAutoclave = 8,
        Autoclave = 9,
        AutoclaveFailedNotUnloaded = 10,
        Despatch = 11
    }
}
