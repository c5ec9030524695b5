namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the ScanTrolleyLookUpView binds to.
    /// </summary>
    public interface IScanTrolleyLookUpViewModel
    {
    }
}
