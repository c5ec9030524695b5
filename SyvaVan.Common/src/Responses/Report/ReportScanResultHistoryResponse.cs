using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the scan result history report.
    /// </summary>
    public sealed class ReportScanResultHistoryResponse : SearchEntityResponse<ReportScanResultHistoryDTO>
    {
    }
}
