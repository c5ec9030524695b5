namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the PickListStockAddView binds to.
    /// </summary>
    public interface IPickListStockAddViewModel
    {
    }
}
