using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Core;

namespace SyvaVan.Client.Modules.UserManagement.ViewModels
{
    /// <summary>
    /// Operator search screen offering add and edit commands.
    /// </summary>
    public interface IOperatorManagementViewModel : ISearchResultsViewModel<OperatorFilterDTO, OperatorHeaderDTO>
    {
        ICommand AddCommand { get; }

        ICommand EditCommand { get; }
    }
}
