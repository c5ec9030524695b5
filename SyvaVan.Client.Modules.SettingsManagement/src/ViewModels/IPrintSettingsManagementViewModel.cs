/*
 * Declares a view model contract for searching site locations by filter and listing their headers,
 * plus one edit command.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    public interface IPrintSettingsManagementViewModel : ISearchResultsViewModel<SiteLocationFilterDTO, SiteLocationHeaderDTO>
    {
        ICommand EditCommand { get; }
    }
}
