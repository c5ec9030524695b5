namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What InventoryUpdateViewModel offers to its view.
    /// </summary>
    public interface IInventoryUpdateViewModel
    {
    }
}
