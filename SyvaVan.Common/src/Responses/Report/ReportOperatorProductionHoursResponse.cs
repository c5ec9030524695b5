using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the operator production hours report.
    /// </summary>
    public sealed class ReportOperatorProductionHoursResponse : SearchEntityResponse<ReportOperatorProductionHoursDTO>
    {
    }
}
