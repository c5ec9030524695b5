/*
 * Declares the view-model contract for stock manufacturer searches, typed by manufacturer filter
 * and header DTOs, with edit, add and filter commands.
 */
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Stock;
using System.Windows.Input;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    /// <summary>
    /// Implementers must expose each command through a read-only property.
    /// </summary>
    public interface IStockManufacturerManagementViewModel : ISearchResultsViewModel<StockManufacturerFilterDTO, StockManufacturerHeaderDTO>
    {
        #region Commands

        ICommand EditCommand { get; }
        ICommand AddCommand { get; }
		ICommand FilterCommand { get; }

		#endregion //Commands
	}
}
