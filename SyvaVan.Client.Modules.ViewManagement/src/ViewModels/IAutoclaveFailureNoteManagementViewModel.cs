/*
 * Contract exposing add and edit commands for the autoclave failure note view.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    public interface IAutoclaveFailureNoteManagementViewModel
    {
        ICommand AddCommand { get; }

        ICommand EditCommand { get; }
    }
}
