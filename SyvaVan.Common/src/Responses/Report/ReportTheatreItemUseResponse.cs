using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the theatre item use report.
    /// </summary>
    public sealed class ReportTheatreItemUseResponse : SearchEntityResponse<ReportTheatreItemDTO>
    {
    }
}
