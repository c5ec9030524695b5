using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the wash area returns pick list report.
    /// </summary>
    public sealed class ReportWashAreaReturnsPickListResponse : SearchEntityResponse<ReportWashAreaReturnsPickListDTO>
    {
    }
}
