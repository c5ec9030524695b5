using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// The cycles of the daily machine report.
    /// </summary>
    public sealed class ReportDailyMachineResponse : SearchEntityResponse<ReportDailyMachineDTO>
    {
    }
}
