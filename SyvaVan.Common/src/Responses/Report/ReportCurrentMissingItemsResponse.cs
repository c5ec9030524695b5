using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// The rows of the current missing items report.
    /// </summary>
    public sealed class ReportCurrentMissingItemsResponse : SearchEntityResponse<ReportCurrentMissingItemsDTO>
    {
    }
}
