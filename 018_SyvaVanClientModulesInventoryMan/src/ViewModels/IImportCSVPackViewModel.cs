namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What ImportCSVPackViewModel offers to its view.
    /// </summary>
    public interface IImportCSVPackViewModel
    {
    }
}
