/*
 * Contract exposing add and edit commands for the washer failure note view.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    public interface IWasherFailureNoteManagementViewModel
    {
        ICommand AddCommand { get; }

        ICommand EditCommand { get; }
    }
}
