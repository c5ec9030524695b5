/*
 * Menu item contract exposing one command to show the despatch area.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    public interface IMenuItemViewModel
    {
        ICommand ShowDespatchAreaCommand { get; }
    }
}
