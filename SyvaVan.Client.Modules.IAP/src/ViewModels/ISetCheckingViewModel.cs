namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Set-checks the items of a tray.
    /// </summary>
    public interface ISetCheckingViewModel
    {
    }
}
