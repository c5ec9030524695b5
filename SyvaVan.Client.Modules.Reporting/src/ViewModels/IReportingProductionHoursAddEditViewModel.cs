using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ViewModels
{
    /// <summary>
    /// The reporting production hours add edit screen, as its view imports it.
    /// </summary>
    public interface IReportingProductionHoursAddEditViewModel : IAddEditViewModel<ProductionHoursSettingFullDTO>
    {
    }
}
