namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// The packs waiting to be packed in the packing area.
    /// </summary>
    public interface IIAPPendingPackViewModel
    {
    }
}
