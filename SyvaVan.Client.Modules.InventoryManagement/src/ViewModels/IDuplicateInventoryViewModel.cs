namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What DuplicateInventoryViewModel offers to its view.
    /// </summary>
    public interface IDuplicateInventoryViewModel
    {
    }
}
