using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the pack weekly production report.
    /// </summary>
    public sealed class ReportPackWeeklyProductionResponse : SearchEntityResponse<ReportPackWeeklyProductionDTO>
    {
    }
}
