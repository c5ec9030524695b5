/*
 * Navigation-aware quantity update view model that receives the selected results to act on.
 */
using System.Collections;
using Microsoft.Practices.Prism.Regions;

namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    public interface IStockUpdateQuantityViewModel : INavigationAware
    {
       void SetSelectedResults(IEnumerable selection);
    }
}
