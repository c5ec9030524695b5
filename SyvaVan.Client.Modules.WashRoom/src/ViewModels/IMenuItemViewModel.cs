/*
 * Declares the single command a menu item binds to for showing the wash room area.
 */
using Microsoft.Practices.Prism.Commands;

namespace SyvaVan.Client.Modules.WashRoom.ViewModels
{
    public interface IMenuItemViewModel
    {
        System.Windows.Input.ICommand ShowWashRoomAreaCommand { get; }

    }
}
