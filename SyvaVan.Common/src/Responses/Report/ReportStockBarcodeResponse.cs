using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the stock barcode report.
    /// </summary>
    public sealed class ReportStockBarcodeResponse : SearchEntityResponse<ReportStockBarcodeDTO>
    {
    }
}
