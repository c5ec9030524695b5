using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Reply returning a report template with full detail.
    /// </summary>
    public sealed class ReportResponse : EntityResponse<ReportFullDTO>
    {
    }
}
