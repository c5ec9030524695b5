using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the IAP packing report.
    /// </summary>
    public sealed class ReportIAPPackingResponse : SearchEntityResponse<ReportIAPPackingDTO>
    {
    }
}
