using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;
using SyvaVan.Common.TransferObjects.Transfer;

namespace SyvaVan.Client.Modules.Transfer.ViewModels
{
    /// <summary>
    /// Search results of the packs held in the SSD.
    /// </summary>
    public interface ITransferItemsInSSDViewModel : ISearchResultsViewModel<OffsiteReceivedFilterDTO, SSDPackHeaderDTO>
    {
    }
}
