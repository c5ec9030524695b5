using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the SLA compliance report.
    /// </summary>
    public sealed class ReportSLAComplianceResponse : SearchEntityResponse<ReportSLAComplianceDTO>
    {
    }
}
