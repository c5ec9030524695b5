namespace SyvaVan.Client.Modules.SettingsManagement.ViewModels
{
    using SyvaVan.Client.Infrastructure.ViewModels;
    using SyvaVan.Common.TransferObjects.Inventory;

    /// <summary>
    /// The members of TheatreItemGroupAssignedItemsViewModel that its view and callers use.
    /// </summary>
    public interface ITheatreItemGroupAssignedItemsViewModel : ISearchResultsViewModel<PackFilterDTO, InventoryGridDTO>
    {
    }
}
