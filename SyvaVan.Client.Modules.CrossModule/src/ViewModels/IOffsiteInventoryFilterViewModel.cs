namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the OffsiteInventoryFilterView binds to.
    /// </summary>
    public interface IOffsiteInventoryFilterViewModel
    {
    }
}
