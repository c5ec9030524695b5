using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the wash area status report.
    /// </summary>
    public sealed class ReportWashAreaStatusResponse : SearchEntityResponse<ReportWashAreaStatusDTO>
    {
    }
}
