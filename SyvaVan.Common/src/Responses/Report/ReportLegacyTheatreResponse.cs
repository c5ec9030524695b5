using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the legacy theatre report.
    /// </summary>
    public sealed class ReportLegacyTheatreResponse : SearchEntityResponse<ReportLegacyTheatreDTO>
    {
    }
}
