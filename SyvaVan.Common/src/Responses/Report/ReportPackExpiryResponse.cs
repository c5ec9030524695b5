using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the pack expiry report.
    /// </summary>
    public sealed class ReportPackExpiryResponse : SearchEntityResponse<ReportPackExpiryDTO>
    {
    }
}
