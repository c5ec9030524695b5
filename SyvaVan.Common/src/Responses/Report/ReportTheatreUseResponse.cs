using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the theatre use report.
    /// </summary>
    public sealed class ReportTheatreUseResponse : SearchEntityResponse<ReportTheatreUseDTO>
    {
    }
}
