/*
 * Declares two view-model contracts: one exposing a getter-only collection of ribbon tab data, the
 * other exposing a command for showing an administration area.
 */
using System.Collections.ObjectModel;
using SyvaVan.Client.Infrastructure.ViewModels.Ribbon;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.Administration.ViewModels
{
    public interface IAdministrationViewModel
    {
        Collection<TabViewModel> MenuData { get; }
    }

    public interface IMenuItemViewModel
    {
        ICommand ShowAdministrationAreaCommand { get; }
    }
}
