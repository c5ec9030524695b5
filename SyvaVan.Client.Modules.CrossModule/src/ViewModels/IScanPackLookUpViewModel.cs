namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the ScanPackLookUpView binds to.
    /// </summary>
    public interface IScanPackLookUpViewModel
    {
    }
}
