using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the pack barcode report.
    /// </summary>
    public sealed class ReportPackBarcodeResponse : SearchEntityResponse<ReportPackBarcodeDTO>
    {
    }
}
