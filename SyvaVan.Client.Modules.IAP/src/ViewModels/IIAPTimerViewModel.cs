namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Times the packing of a pack.
    /// </summary>
    public interface IIAPTimerViewModel
    {
    }
}
