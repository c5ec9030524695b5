namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the NonConformanceBulkPackFailView binds to.
    /// </summary>
    public interface INonConformanceBulkPackFailViewModel
    {
    }
}
