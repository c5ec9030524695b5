using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the autoclave status report.
    /// </summary>
    public sealed class ReportAutoclaveStatusResponse : SearchEntityResponse<ReportAutoclaveStatusDTO>
    {
    }
}
