using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the theatre patient use report.
    /// </summary>
    public sealed class ReportTheatrePatientUseResponse : SearchEntityResponse<ReportTheatrePatientUseDTO>
    {
    }
}
