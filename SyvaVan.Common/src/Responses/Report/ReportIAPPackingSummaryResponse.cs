using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the IAP packing summary report.
    /// </summary>
    public sealed class ReportIAPPackingSummaryResponse : SearchEntityResponse<ReportIAPPackingSummaryDTO>
    {
    }
}
