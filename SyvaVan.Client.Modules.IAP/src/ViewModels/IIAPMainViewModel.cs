namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// The scan panel of the packing area: scans a tray, set-checks it and packs it.
    /// </summary>
    public interface IIAPMainViewModel
    {
    }
}
