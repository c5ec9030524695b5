namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the AdHocDecontaminationView binds to.
    /// </summary>
    public interface IAdHocDecontaminationViewModel
    {
    }
}
