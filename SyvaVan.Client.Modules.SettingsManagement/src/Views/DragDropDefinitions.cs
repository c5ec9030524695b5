using System.Windows;
using System.Windows.Controls;
using SyvaVan.Client.Modules.SettingsManagement.ViewModels;

namespace SyvaVan.Client.Modules.SettingsManagement.Views
{
    /// <summary>
    /// Lets the source list box know where to get the position of the dragged item from
    /// </summary>
    /// <param name="theElement">The element to use as base for position calculation</param>
    /// <returns>Point representing the position of the mouse</returns>
    public delegate Point GetDragDropPosition(IInputElement theElement);
}
