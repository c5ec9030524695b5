namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What AddEditInventoryViewModel offers to its view.
    /// </summary>
    public interface IAddEditInventoryViewModel
    {
    }
}
