/*
 * Contract made up only of commands: three edit or remove stock entries and their quantities, and
 * a fourth produces a pick list.
 */
using System.Windows.Input;


namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    public interface IStockProducePickListViewModel
    {
        ICommand EditQuantityCommand { get; }
        ICommand EditStockCommand { get; }
        ICommand RemoveStockCommand { get; }
        ICommand ProducePickListCommand { get; }
    }
}
