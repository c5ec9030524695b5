using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the despatch transfer report.
    /// </summary>
    public sealed class ReportDespatchTransferResponse : SearchEntityResponse<ReportDespatchTransferDTO>
    {
    }
}
