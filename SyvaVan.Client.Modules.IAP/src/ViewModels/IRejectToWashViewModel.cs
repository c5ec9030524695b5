namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Rejects scanned items back to the wash area.
    /// </summary>
    public interface IRejectToWashViewModel
    {
    }
}
