/*
 * Searches stock with StockFilterDTO and, for an edited pack, holds its items as PackItemViewModel
 * wrappers that can be reordered and selected.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public interface IInventoryDetailViewModel :
        ISearchResultsViewModel<StockFilterDTO, StockHeaderDTO>
    {
        ObservableCollection<InventoryDetailViewModel.PackItemViewModel> PackItems { get; set; }
        void MovePackItemUpdate();
        ICommand EditPackCommand { get; }

        IEnumerable<InventoryDetailViewModel.PackItemViewModel> SelectedPackItems { get; set; }
        /// <summary>
        /// Takes an untyped IEnumerable, unlike the typed SelectedPackItems property, so a caller
        /// can pass a selection collection directly.
        /// </summary>
        void SetSelectedPackItems(IEnumerable selection);
    }
}
