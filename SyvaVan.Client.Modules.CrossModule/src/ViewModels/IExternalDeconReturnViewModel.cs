namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the ExternalDeconReturnView binds to.
    /// </summary>
    public interface IExternalDeconReturnViewModel
    {
    }
}
