namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the PackDecontaminationDetailView binds to.
    /// </summary>
    public interface IPackDecontaminationDetailViewModel
    {
    }
}
