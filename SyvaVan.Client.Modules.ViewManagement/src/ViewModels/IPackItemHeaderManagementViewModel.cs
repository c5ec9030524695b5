/*
 * Contract exposing add and edit commands for managing pack item headers.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    public interface IPackItemHeaderManagementViewModel
    {
        ICommand AddCommand { get; }

        ICommand EditCommand { get; }
    }
}
