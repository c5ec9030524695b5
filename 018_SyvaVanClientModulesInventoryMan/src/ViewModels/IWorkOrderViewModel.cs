namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What WorkOrderViewModel offers to its view.
    /// </summary>
    public interface IWorkOrderViewModel
    {
    }
}
