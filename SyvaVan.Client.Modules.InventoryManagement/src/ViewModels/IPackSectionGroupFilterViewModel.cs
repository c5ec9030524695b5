/*
 * Contract exposing two get-only commands, OKCommand and ClearSelectedCommand, for a view to bind
 * to.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public interface IPackSectionGroupFilterViewModel
    {
        ICommand OKCommand
        {
            get;
        }

        ICommand ClearSelectedCommand
        {
            get;
        }
    }
}
