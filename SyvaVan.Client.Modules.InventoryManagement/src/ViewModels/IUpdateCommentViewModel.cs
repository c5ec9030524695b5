/*
 * Contract exposing one get-only ResetCommand for a view to bind to.
 */
using System.Windows.Input;


namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{   
    public interface IUpdateCommentViewModel
    {
        ICommand ResetCommand
        {
            get;
        }
    }
}
