namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Warns about linen that has reached its use limits.
    /// </summary>
    public interface ILinenAlertViewModel
    {
    }
}
