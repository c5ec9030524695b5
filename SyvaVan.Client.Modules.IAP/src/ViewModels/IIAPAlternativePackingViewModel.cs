namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Starts or finishes the vacuum or Typhoon packing of a pack.
    /// </summary>
    public interface IIAPAlternativePackingViewModel
    {
    }
}
