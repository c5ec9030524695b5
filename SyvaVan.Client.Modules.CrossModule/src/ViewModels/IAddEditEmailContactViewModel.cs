namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the AddEditEmailContactView binds to.
    /// </summary>
    public interface IAddEditEmailContactViewModel
    {
    }
}
