/*
 * Exposes the single command that a menu entry binds to in order to open the theatre view.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Theatre.ViewModels
{
    public interface IMenuItemViewModel
    {
        ICommand ShowTheatreCommand { get; }
    }
}
