/*
 * Inspection scan result that adds the scanned pack's inspection details to the shared scan
 * result.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class ScanPackInspectionDTO : ScanPackResultBaseDTO
    {
        #region Properties

        public PackInspectionDTO Pack { get; set; }

        #endregion
    }
}
