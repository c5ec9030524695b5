/*
 * Contract exposing a single get-only command for a view to bind to.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public interface IPackSectionGroupAddEditViewModel
    {
        ICommand ClearSelectedCommand
        {
            get;
        }
    }
}
