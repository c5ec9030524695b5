using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the non conformance report.
    /// </summary>
    public sealed class ReportNonConformanceResponse : SearchEntityResponse<ReportNonConformanceDTO>
    {
    }
}
