namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the ExternalDeconSendView binds to.
    /// </summary>
    public interface IExternalDeconSendViewModel
    {
    }
}
