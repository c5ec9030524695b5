using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the pack concession report.
    /// </summary>
    public sealed class ReportPackConcessionResponse : SearchEntityResponse<ReportPackConcessionDTO>
    {
    }
}
