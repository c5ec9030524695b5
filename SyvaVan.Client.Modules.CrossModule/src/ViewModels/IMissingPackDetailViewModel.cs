namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the MissingPackDetailView binds to.
    /// </summary>
    public interface IMissingPackDetailViewModel
    {
    }
}
