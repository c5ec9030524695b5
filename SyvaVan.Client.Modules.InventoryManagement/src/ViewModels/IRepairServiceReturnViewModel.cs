namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What RepairServiceReturnViewModel offers to its view.
    /// </summary>
    public interface IRepairServiceReturnViewModel
    {
    }
}
