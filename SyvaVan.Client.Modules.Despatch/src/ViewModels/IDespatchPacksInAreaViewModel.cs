using System.Windows.Input;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;
using SyvaVan.Client.Infrastructure.ViewModels;
using SyvaVan.Common.TransferObjects.Inventory;

namespace SyvaVan.Client.Modules.Despatch.ViewModels
{
    /// <summary>
    /// The packs waiting in the despatch area, and the assignment of their store locations.
    /// </summary>
    public interface IDespatchPacksInAreaViewModel : ISearchResultsViewModel<PacksInAreaFilterDTO, PacksInAreaDTO>
    {
        string Title { get; }
        ICommand FilterCommand { get; }
        ICommand AddPackToStoreLocationCommand { get; }
        bool IsStoreLocationEnabled { get; }
        IInteractionRequest SelectDespatchStoreLocation { get; }
    }
}
