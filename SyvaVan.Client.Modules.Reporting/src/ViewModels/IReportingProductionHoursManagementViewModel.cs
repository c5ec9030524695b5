/*
 * Extends the shared search-results view model contract, typed on production hours filter and
 * header DTOs, with edit and add commands that implementers must expose.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ViewModels
{
    public interface IReportingProductionHoursManagementViewModel :
        ISearchResultsViewModel<ProductionHoursSettingFilterDTO, ProductionHoursSettingHeaderDTO>
    {
        ICommand EditCommand { get; }
        ICommand AddCommand { get; }
    }
}
