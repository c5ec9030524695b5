using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the pack transfer activity report.
    /// </summary>
    public sealed class ReportPackTransferActivityResponse : SearchEntityResponse<ReportPackTransferActivityDTO>
    {
    }
}
