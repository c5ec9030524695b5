/*
 * Declares a delegate type that takes a WPF IInputElement and returns a Point.
 */
using System.Windows;

namespace SyvaVan.Client.Modules.InventoryManagement.Views
{
    public delegate Point GetDragDropPosition(IInputElement theElement);
}
