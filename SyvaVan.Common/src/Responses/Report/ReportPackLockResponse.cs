using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the pack lock report.
    /// </summary>
    public sealed class ReportPackLockResponse : SearchEntityResponse<ReportPackLockDTO>
    {
    }
}
