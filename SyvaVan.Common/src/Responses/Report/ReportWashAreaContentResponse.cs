using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the wash area content report.
    /// </summary>
    public sealed class ReportWashAreaContentResponse : SearchEntityResponse<ReportWashAreaContentDTO>
    {
    }
}
