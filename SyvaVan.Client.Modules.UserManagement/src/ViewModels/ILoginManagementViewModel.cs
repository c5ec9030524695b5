using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// Login search screen offering add and edit commands.
    /// </summary>
    public interface ILoginManagementViewModel : ISearchResultsViewModel<LoginFilterDTO, LoginHeaderDTO>
    {
        ICommand AddCommand { get; }

        ICommand EditCommand { get; }
    }
}
