using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged results of the IAP vacuum packing report.
    /// </summary>
    public sealed class ReportIAPVacuumPackingResponse : SearchEntityResponse<ReportIAPVacuumPackingDTO>
    {
    }
}
