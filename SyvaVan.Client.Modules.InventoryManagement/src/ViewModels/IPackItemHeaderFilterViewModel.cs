namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What PackItemHeaderFilterViewModel offers to its view.
    /// </summary>
    public interface IPackItemHeaderFilterViewModel
    {
    }
}
