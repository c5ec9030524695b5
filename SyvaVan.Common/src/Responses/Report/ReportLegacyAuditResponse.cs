using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the legacy audit report.
    /// </summary>
    public sealed class ReportLegacyAuditResponse : SearchEntityResponse<ReportLegacyAuditDTO>
    {
    }
}
