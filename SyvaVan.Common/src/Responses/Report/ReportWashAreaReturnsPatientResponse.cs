using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the wash area returns patient report.
    /// </summary>
    public sealed class ReportWashAreaReturnsPatientResponse : SearchEntityResponse<ReportWashAreaReturnsPatientDTO>
    {
    }
}
