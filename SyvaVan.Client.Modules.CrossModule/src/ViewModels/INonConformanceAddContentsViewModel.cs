namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the NonConformanceAddContentsView binds to.
    /// </summary>
    public interface INonConformanceAddContentsViewModel
    {
    }
}
