/*
 * Contract exposing add and edit commands for the storage cabinet note view.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.ViewManagement.ViewModels
{
    public interface IStorageCabinetNoteManagementViewModel
    {
        ICommand AddCommand { get; }

        ICommand EditCommand { get; }
    }
}
