/*
 * Declares one command, SelectionFinishedCommand, for the pick-list store location selector.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    public interface ISelectPickListStoreLocationViewModel 
    {
        ICommand SelectionFinishedCommand { get; }
    }
}
