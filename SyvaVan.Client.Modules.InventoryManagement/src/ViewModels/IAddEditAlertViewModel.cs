namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What AddEditAlertViewModel offers to its view.
    /// </summary>
    public interface IAddEditAlertViewModel
    {
    }
}
