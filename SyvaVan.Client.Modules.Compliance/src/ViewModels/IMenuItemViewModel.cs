/*
 * Exposes one command, ShowComplianceCommand, for a menu item to bind to.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Compliance.ViewModels
{
    public interface IMenuItemViewModel
    {
        ICommand ShowComplianceCommand { get; }
    }
}
