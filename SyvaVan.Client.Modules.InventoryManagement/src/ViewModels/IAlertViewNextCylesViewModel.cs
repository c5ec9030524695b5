namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What AlertViewNextCylesViewModel offers to its view.
    /// </summary>
    public interface IAlertViewNextCylesViewModel
    {
    }
}
