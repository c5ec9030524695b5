using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the pack priority report.
    /// </summary>
    public sealed class ReportPackPriorityResponse : SearchEntityResponse<ReportPackPriorityDTO>
    {
    }
}
