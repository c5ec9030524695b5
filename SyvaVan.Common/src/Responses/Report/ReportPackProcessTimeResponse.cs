using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the pack process time report.
    /// </summary>
    public sealed class ReportPackProcessTimeResponse : SearchEntityResponse<ReportPackProcessTimeDTO>
    {
    }
}
