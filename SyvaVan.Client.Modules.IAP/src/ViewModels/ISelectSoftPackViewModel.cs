namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Picks the soft pack to produce.
    /// </summary>
    public interface ISelectSoftPackViewModel
    {
    }
}
