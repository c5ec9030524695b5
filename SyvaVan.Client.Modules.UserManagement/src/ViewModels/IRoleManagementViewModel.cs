using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// Role search screen offering add and edit commands.
    /// </summary>
    public interface IRoleManagementViewModel : ISearchResultsViewModel<RoleFilterDTO, RoleHeaderDTO>
    {
        ICommand AddCommand { get; }

        ICommand EditCommand { get; }
    }
}
