using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the wash area returns by location total report.
    /// </summary>
    public sealed class ReportWashAreaReturnsByLocationTotalResponse : SearchEntityResponse<ReportWashAreaReturnsByLocationTotalDTO>
    {
    }
}
