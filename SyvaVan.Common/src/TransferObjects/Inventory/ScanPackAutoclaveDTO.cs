/*
 * Autoclave scan result that adds the scanned pack's autoclave details to the shared scan result.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class ScanPackAutoclaveDTO : ScanPackResultBaseDTO
    {
        #region Properties

        public PackTrackingAutoclaveDTO Pack { get; set; }
        #endregion
    }
}
