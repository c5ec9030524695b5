/*
 * Despatch or issue scan result that adds the scanned pack's despatch details to the shared scan
 * result.
 */
namespace SyvaVan.Common.TransferObjects.Inventory
{
    public sealed class ScanPackDespatchIssueDTO : ScanPackResultBaseDTO
    {
        #region Properties

        public PackTrackingDespatchIssueDTO Pack { get; set; }
        #endregion
    }
}
