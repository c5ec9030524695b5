namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the ChangePasswordView binds to.
    /// </summary>
    public interface IChangePasswordViewModel
    {
    }
}
