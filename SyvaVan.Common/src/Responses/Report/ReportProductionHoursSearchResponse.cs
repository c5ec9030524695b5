using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Paged search results for production hours settings.
    /// </summary>
    public sealed class ReportProductionHoursSearchResponse : SearchEntityResponse<ProductionHoursSettingHeaderDTO>
    {
    }
}
