/*
 * Packing methods with explicit values; NotSpecified is zero, so it is what an unset field holds.
 */
namespace SyvaVan.Common.Enums
{
    public enum AlternativePackingMethodEnum
    {
        NotSpecified = 0,
        VacuumPackDry = 1,
        VacuumPackWet = 2,
        Typhoon = 3,

        // Members the client's screens of other versions name.
        DryPack = 4,
        IndustrialPack = 5,
        NotUsed = 6,
        /// <summary>
        /// Values 7 and 8 are unused, because numbering jumps from NotUsed's 6 to 9.
        /// </summary>
        Vacuum = 9,
        VacuumDryPacking = 10,
        VacuumPack = 11,
        VacuumWetPacking = 12,
        WetPack = 13
    }
}
