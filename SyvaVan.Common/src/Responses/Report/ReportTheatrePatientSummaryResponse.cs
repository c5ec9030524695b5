using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the theatre patient summary report.
    /// </summary>
    public sealed class ReportTheatrePatientSummaryResponse : SearchEntityResponse<ReportTheatrePatientSummaryDTO>
    {
    }
}
