using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the pack SMV cost report.
    /// </summary>
    public sealed class ReportPackSMVCostResponse : SearchEntityResponse<ReportPackSMVCostDTO>
    {
    }
}
