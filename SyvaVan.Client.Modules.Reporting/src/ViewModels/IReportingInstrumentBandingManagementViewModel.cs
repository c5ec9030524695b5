/*
 * Extends the shared search-results view model contract, typed on instrument banding filter and
 * header DTOs, with edit and add commands that implementers must expose.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Report;

namespace SyvaVan.Client.Modules.Reporting.ViewModels
{
    public interface IReportingInstrumentBandingManagementViewModel :
        ISearchResultsViewModel<InstrumentBandingSettingFilterDTO, InstrumentBandingSettingHeaderDTO>
    {
        ICommand EditCommand { get; }
        ICommand AddCommand { get; }
    }
}
