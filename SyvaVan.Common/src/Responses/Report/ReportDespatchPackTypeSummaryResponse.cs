using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the despatch pack type summary report.
    /// </summary>
    public sealed class ReportDespatchPackTypeSummaryResponse : SearchEntityResponse<ReportDespatchPackTypeSummaryDTO>
    {
    }
}
