namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Undefined = 0, so an unset media source reads as Undefined.
    /// </summary>
    public enum MediaSourceEnum
    {
        Undefined = 0,
        Pack = 1,
        Stock = 2,
        Checklist = 3,
        NonConformance = 4,
        VehicleCheck = 5,
        WasherAutoclave = 6
    }
}
