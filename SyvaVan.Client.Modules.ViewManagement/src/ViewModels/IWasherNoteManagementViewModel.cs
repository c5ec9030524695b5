/*
 * Contract exposing add and edit commands for the washer note view.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    public interface IWasherNoteManagementViewModel
    {
        ICommand AddCommand { get; }

        ICommand EditCommand { get; }
    }
}
