namespace SyvaVan.Client.Modules.StockManagement.ViewModels
{
    /// <summary>
    /// The view model EditSubCompentView imports as its data context.
    /// </summary>
    public interface IEditSubComponentViewModel
    {
    }
}
