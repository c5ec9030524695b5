/*
 * Reorders pack items for a navigation-aware view. Unlike the inventory detail view model, it
 * holds PackItemDTO objects directly rather than wrapped items.
 */
using System.Collections.ObjectModel;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    public interface IMultiplePackItemsOrderViewModel : INavigationAwareViewModel
    {
        ObservableCollection<PackItemDTO> PackItems { get; set; }
        void MovePackItemUpdate();
    }
}
