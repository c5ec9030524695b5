/*
 * Where a media item comes from, with explicit values; Undefined is zero, so an unset source reads
 * as Undefined rather than any real origin.
 */
namespace SyvaVan.Common.Enums
{
    public enum MediaSourceEnum
    {
        Undefined = 0,
        Pack = 1,
        Stock = 2,
        Checklist = 3,
        NonConformance = 4,
        VehicleCheck = 5,
        WasherAutoclave = 6,

        // Members the client's screens of other versions name.
        AutoClaveHistory = 7,
        CycleExceptionImages = 8,
        CycleWasher = 9,
        External = 10,
        ExtraProcess = 11,
        FloorPlan = 12,
        Logistics = 13,
        MachineCycle = 14,
        NonConform = 15,
        PackImage = 16
    }
}
