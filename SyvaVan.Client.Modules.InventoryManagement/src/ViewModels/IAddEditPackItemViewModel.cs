namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What AddEditPackItemViewModel offers to its view.
    /// </summary>
    public interface IAddEditPackItemViewModel
    {
    }
}
