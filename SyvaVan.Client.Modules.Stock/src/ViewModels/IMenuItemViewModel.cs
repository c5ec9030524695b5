/*
 * Exposes the command that a menu item binds to in order to open the stock module.
 */
namespace SyvaVan.Client.Modules.Stock.ViewModels
{
    #region Using Directives

    using System.Windows.Input;

    #endregion

    public interface IMenuItemViewModel
    {
        ICommand ShowStockModuleCommand { get; }
    }
}
