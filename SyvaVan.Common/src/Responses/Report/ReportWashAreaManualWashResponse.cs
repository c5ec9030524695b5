using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the wash area manual wash report.
    /// </summary>
    public sealed class ReportWashAreaManualWashResponse : SearchEntityResponse<ReportWashAreaManualWashDTO>
    {
    }
}
