namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Prints several labels for a pack.
    /// </summary>
    public interface IIAPPrintMultipleLabelViewModel
    {
    }
}
