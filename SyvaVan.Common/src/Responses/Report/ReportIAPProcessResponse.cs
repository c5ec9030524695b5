using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the IAP process report.
    /// </summary>
    public sealed class ReportIAPProcessResponse : SearchEntityResponse<ReportIAPProcessDTO>
    {
    }
}
