namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the ScanPickListLookUpView binds to.
    /// </summary>
    public interface IScanPickListLookUpViewModel
    {
    }
}
