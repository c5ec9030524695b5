using System.Windows.Input;

namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What WorkOrderViewModel offers to its view: the item's code is scanned (or looked up),
    /// then checked and the work order saved.
    /// </summary>
    public interface IWorkOrderViewModel
    {
        string PackScannableCode { get; set; }
        int Quantity { get; set; }
        System.Guid TransferPointId { get; set; }
        ICommand PackLookUp { get; }
        ICommand ValidateAndSaveCommand { get; }
    }
}
