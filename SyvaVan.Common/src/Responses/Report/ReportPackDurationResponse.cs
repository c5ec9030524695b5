using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the pack duration report.
    /// </summary>
    public sealed class ReportPackDurationResponse : SearchEntityResponse<ReportPackDurationDTO>
    {
    }
}
