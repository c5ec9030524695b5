namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the EditItemView binds to.
    /// </summary>
    public interface IEditItemViewModel
    {
    }
}
