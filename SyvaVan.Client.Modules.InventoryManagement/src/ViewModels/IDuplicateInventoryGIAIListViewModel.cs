namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What DuplicateInventoryGIAIListViewModel offers to its view.
    /// </summary>
    public interface IDuplicateInventoryGIAIListViewModel
    {
    }
}
