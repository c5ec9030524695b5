namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// The packing area: its shortcuts and the regions holding the scan panel and the pending packs.
    /// </summary>
    public interface IIAPViewModel
    {
    }
}
