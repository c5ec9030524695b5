namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What DuplicateInventoryPatientListViewModel offers to its view.
    /// </summary>
    public interface IDuplicateInventoryPatientListViewModel
    {
    }
}
