using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the machine cycle content report.
    /// </summary>
    public sealed class ReportMachineCycleContentResponse : SearchEntityResponse<ReportMachineCycleContentDTO>
    {
    }
}
