using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the out of service report.
    /// </summary>
    public sealed class ReportOutOfServiceResponse : SearchEntityResponse<ReportOutOfServiceDTO>
    {
    }
}
