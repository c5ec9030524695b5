namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    /// <summary>
    /// The view model AddSubCompentView imports as its data context.
    /// </summary>
    public interface IAddSubComponentViewModel
    {
    }
}
