/*
 * Derives from EntityResponse over IAPPackDTO and adds two more payloads, the ScanPackIAPDTO scan
 * result and MainLabelDataSourceDTO label data.
 */
namespace SyvaVan.Common.Responses.IAP
{
    using SyvaVan.Common.TransferObjects.Inventory;
    using SyvaVan.Common.TransferObjects.IAP;
    using SyvaVan.Common.TransferObjects.Report;

    public sealed class IAPScanPackResponse : EntityResponse<IAPPackDTO>
    {
        public ScanPackIAPDTO ScanPackResult { get; set; }

        public MainLabelDataSourceDTO LabelData { get; set; }
    }
}
