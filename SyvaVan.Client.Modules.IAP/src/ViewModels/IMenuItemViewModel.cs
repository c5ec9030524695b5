using System.Windows.Input;

namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Opens the packing area from the main menu.
    /// </summary>
    public interface IMenuItemViewModel
    {
        ICommand ShowIAPAreaCommand { get; }
    }
}
