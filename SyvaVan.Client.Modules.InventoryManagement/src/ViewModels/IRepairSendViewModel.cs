namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What RepairSendViewModel offers to its view.
    /// </summary>
    public interface IRepairSendViewModel
    {
    }
}
