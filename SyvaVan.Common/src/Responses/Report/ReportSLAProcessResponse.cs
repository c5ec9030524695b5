using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the SLA process report.
    /// </summary>
    public sealed class ReportSLAProcessResponse : SearchEntityResponse<ReportSLAProcessDTO>
    {
    }
}
