using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the pack alert report.
    /// </summary>
    public sealed class ReportPackAlertResponse : SearchEntityResponse<ReportPackAlertDTO>
    {
    }
}
