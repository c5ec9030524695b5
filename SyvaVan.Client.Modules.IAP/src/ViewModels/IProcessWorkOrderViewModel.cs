namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Processes work orders and prints their labels.
    /// </summary>
    public interface IProcessWorkOrderViewModel
    {
    }
}
