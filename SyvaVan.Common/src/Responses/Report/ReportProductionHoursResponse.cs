using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Common.Responses.Report
{
    /// <summary>
    /// Reply returning a production hours setting with full detail.
    /// </summary>
    public sealed class ReportProductionHoursResponse : EntityResponse<ProductionHoursSettingFullDTO>
    {
    }
}
