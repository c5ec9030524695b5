using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the theatre patient report.
    /// </summary>
    public sealed class ReportTheatrePatientResponse : SearchEntityResponse<ReportTheatrePatientDTO>
    {
    }
}
