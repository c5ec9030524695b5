/*
 * Declares what the despatch store location list binds to: search results over
 * DespatchStoreLocationFilterDTO and DespatchStoreLocationHeaderDTO, a title, commands to filter,
 * add and edit and to print barcodes by name or by code, and an observable collection of packs.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Despatch;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    /// <summary>
    /// The list of despatch store locations, their packs and barcodes.
    /// </summary>
    public interface IDespatchStoreManagementViewModel : ISearchResultsViewModel<DespatchStoreLocationFilterDTO, DespatchStoreLocationHeaderDTO>
    {
        string Title { get; }
        ICommand FilterCommand { get; }
        ICommand AddCommand { get; }
        ICommand EditCommand { get; }
        ICommand PrintBarcodeNameCommand { get; }
        ICommand PrintBarcodeCodeCommand { get; }
        ObservableCollection<PackCoreDetailDTO> Packs { get; }
    }
}
