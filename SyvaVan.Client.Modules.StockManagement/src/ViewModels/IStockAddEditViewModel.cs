/*
 * Commands that the stock add/edit view binds to for user codes, symbols, contents, suppliers and
 * product codes.
 */
using System.Windows.Input;

namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    public interface IStockAddEditViewModel
    {
        ICommand AssignUserCodeCommand { get; }
        ICommand AddSymbolCommand { get; }
        ICommand AddToContentsCommand { get; }
        ICommand CreateSupplierCommand { get; }
        ICommand CreateProductCodeCommand { get; }
    }
}
