namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What CostAdjustmentAddViewModel offers to its view.
    /// </summary>
    public interface ICostAdjustmentAddViewModel
    {
    }
}
