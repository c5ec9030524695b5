namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Reprints the labels of a pack, by scan.
    /// </summary>
    public interface IIAPReprintClassicViewModel
    {
    }
}
