namespace SyvaVan.Common.Enums
{
    /// <summary>
    /// Enumerates the barcode types recognised by Telvinix Mercury
    /// </summary>
    public enum GS1FormatEnum
    {
        /// <summary>
        /// Other = 0, so an unset format reads as Other.
        /// </summary>
        Other = 0,

        TOMS = 1,

        Evole = 2,

        Speciality = 3,

        // Members the client's screens of other versions name.
        PackSpeciality = 4
    }
}
