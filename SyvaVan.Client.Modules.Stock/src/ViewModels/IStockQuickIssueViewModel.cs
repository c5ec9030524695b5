/*
 * Lists the commands a quick issue view binds to: editing a quantity or a stock entry, removing
 * stock, and running the quick issue.
 */
namespace SyvaVan.Client.Modules.Stock.ViewModels
{
    #region Using Directives

    using System.Windows.Input;

    #endregion

    public interface IStockQuickIssueViewModel
    {
        ICommand EditQuantityCommand { get; }

        ICommand EditStockCommand { get; }

        ICommand RemoveStockCommand { get; }

        ICommand QuickIssueCommand { get; }
    }
}
