namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// The filter of the process-supplementaries search.
    /// </summary>
    public interface IProcessSupplementariesFilterViewModel
    {
    }
}
