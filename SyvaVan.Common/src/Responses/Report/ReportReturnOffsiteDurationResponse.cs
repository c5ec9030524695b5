using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the return offsite duration report.
    /// </summary>
    public sealed class ReportReturnOffsiteDurationResponse : SearchEntityResponse<ReportReturnOffsiteDurationDTO>
    {
    }
}
