using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the pack alert history report.
    /// </summary>
    public sealed class ReportPackAlertHistoryResponse : SearchEntityResponse<ReportPackAlertHistoryDTO>
    {
    }
}
