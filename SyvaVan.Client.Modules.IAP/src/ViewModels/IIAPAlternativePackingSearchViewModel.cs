namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Finds the pack to start or finish vacuum or Typhoon packing for.
    /// </summary>
    public interface IIAPAlternativePackingSearchViewModel
    {
    }
}
