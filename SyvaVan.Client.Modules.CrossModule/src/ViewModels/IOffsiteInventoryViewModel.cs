namespace SyvaVan.Client.Modules.CrossModule.ViewModels
{
    /// <summary>
    /// Contract of the view model the OffsiteInventoryView binds to.
    /// </summary>
    public interface IOffsiteInventoryViewModel
    {
    }
}
