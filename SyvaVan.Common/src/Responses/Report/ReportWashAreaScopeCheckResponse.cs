using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the wash area scope check report.
    /// </summary>
    public sealed class ReportWashAreaScopeCheckResponse : SearchEntityResponse<ReportWashAreaScopeCheckDTO>
    {
    }
}
