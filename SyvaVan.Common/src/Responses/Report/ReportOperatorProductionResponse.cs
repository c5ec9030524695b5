using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the operator production report.
    /// </summary>
    public sealed class ReportOperatorProductionResponse : SearchEntityResponse<ReportOperatorProductionDTO>
    {
    }
}
