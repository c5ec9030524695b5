namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the AdHocSetCheckView binds to.
    /// </summary>
    public interface IAdHocSetCheckViewModel
    {
    }
}
