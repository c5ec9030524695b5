using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the wash area returns pack report.
    /// </summary>
    public sealed class ReportWashAreaReturnsPackResponse : SearchEntityResponse<ReportWashAreaReturnsPackDTO>
    {
    }
}
