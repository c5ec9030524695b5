using System.Windows.Input;
 
namespace SyvaVan.Client.Modules.Transport.ViewModels
{
    /// <summary>
    /// Default view model for the Module for the menu/toolbars
    /// </summary>
    public interface IMenuItemViewModel
    {
        /// <summary>
        /// Show the default transport module interface
        /// </summary>
        ICommand ShowTransportCommand { get; }
    }
}
