using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the pack decon cert report.
    /// </summary>
    public sealed class ReportPackDeconCertResponse : SearchEntityResponse<ReportPackDeconCertDTO>
    {
    }
}
