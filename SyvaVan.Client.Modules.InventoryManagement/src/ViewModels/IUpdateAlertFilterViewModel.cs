namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What UpdateAlertFilterViewModel offers to its view.
    /// </summary>
    public interface IUpdateAlertFilterViewModel
    {
    }
}
