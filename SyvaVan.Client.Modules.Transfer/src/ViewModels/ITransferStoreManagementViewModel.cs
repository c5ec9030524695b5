/*
 * Contract of the off-site store location search screen: besides the inherited search results, it
 * exposes commands to filter, add and edit locations, and to print a location barcode either by
 * name or by code.
 */
using System.Windows.Input;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    /// <summary>
    /// Search results of a transfer point's off-site store locations.
    /// </summary>
    public interface ITransferStoreManagementViewModel : ISearchResultsViewModel<OffsiteStoreLocationFilterDTO, OffsiteStoreLocationHeaderDTO>
    {
        ICommand FilterCommand { get; }

        ICommand AddCommand { get; }

        ICommand EditCommand { get; }

        ICommand PrintBarcodeNameCommand { get; }

        ICommand PrintBarcodeCodeCommand { get; }
    }
}
