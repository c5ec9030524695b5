/*
 * Background job kinds with fixed values; NotKnown is zero, the default for an unset field.
 */
namespace SyvaVan.Common.Enums
{
    public enum BackgroundProcessEnum
    {
        NotKnown = 0,
        PackMultiUpdate = 1,
        StockMultiUpdate = 2,
        StockConsolidate = 3,
        ImportConsultantPreference = 4,
        ImportPackItemGroup = 5,

        // Members the client's screens of other versions name.
        ConsultantPreferenceImport = 6,
        /// <summary>
        /// Explicit values keep this import kind apart from ImportPackItemGroup's 5.
        /// </summary>
        ProcessPackItemGroupImport = 7,
        StockUpdate = 8,
        UpdatePacks = 9
    }
}
