using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the theatre product type report.
    /// </summary>
    public sealed class ReportTheatreProductTypeResponse : SearchEntityResponse<ReportTheatreProductTypeDTO>
    {
    }
}
