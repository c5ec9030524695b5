namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Produces soft (linen) packs.
    /// </summary>
    public interface IProduceSoftPackViewModel
    {
    }
}
