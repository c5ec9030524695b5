/*
 * Declares the view-model contract for stock item searches, typed by item filter and header DTOs,
 * and requires six get-only commands from every implementer.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Stock;

namespace SyvaVan.Client.Modules.StockModuleManagement.ViewModels
{
    /// <summary>
    /// The two type arguments tie the inherited search contract to stock item filter and header
    /// DTOs.
    /// </summary>
    public interface IStockItemManagementViewModel : ISearchResultsViewModel<StockItemFilterDTO, StockItemHeaderDTO>
    {
        #region Commands

        ICommand FilterCommand { get; }
        ICommand AddCommand { get; }
        ICommand EditCommand { get; }
        ICommand CreateFromTrayStockCommand { get; }
        ICommand ManufacturerCommand { get; }
        ICommand PrintTagCommand { get; }

        #endregion //Commands
    }
}
