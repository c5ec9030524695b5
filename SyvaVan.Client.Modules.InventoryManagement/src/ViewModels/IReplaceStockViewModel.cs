namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What ReplaceStockViewModel offers to its view.
    /// </summary>
    public interface IReplaceStockViewModel
    {
    }
}
