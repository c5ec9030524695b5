using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the IAP typhoon packing report.
    /// </summary>
    public sealed class ReportIAPTyphoonPackingResponse : SearchEntityResponse<ReportIAPTyphoonPackingDTO>
    {
    }
}
