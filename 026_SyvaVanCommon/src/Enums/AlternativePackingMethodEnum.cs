namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// NotSpecified = 0 is what an unset packing method holds.
    /// </summary>
    public enum AlternativePackingMethodEnum
    {
        NotSpecified = 0,
        VacuumPackDry = 1,
        VacuumPackWet = 2,
        Typhoon = 3
    }
}
