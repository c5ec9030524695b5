/*
 * Exposes the pack item group search screen's add, edit, import and extract commands on top of the
 * shared filter and results contract.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Admin;

namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    public interface IPackItemGroupManagementViewModel : ISearchResultsViewModel<PackItemGroupFilterDTO, PackItemGroupDTO>
    {
        ICommand AddCommand { get; }
        ICommand EditCommand { get; }
        ICommand ImportDataCommand { get; }
        ICommand ExtractFileCommand { get; }
    }
}
