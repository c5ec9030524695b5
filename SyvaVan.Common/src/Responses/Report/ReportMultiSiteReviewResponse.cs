using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the multi site review report.
    /// </summary>
    public sealed class ReportMultiSiteReviewResponse : SearchEntityResponse<ReportMultiSiteReviewDTO>
    {
    }
}
