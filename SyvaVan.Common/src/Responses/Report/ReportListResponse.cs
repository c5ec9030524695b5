using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Unpaged list of the report templates of one type.
    /// </summary>
    public sealed class ReportListResponse : EntityListResponse<ReportHeaderDTO>
    {
    }
}
