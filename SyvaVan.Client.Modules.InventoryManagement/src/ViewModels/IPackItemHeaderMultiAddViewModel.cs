namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What PackItemHeaderMultiAddViewModel offers to its view.
    /// </summary>
    public interface IPackItemHeaderMultiAddViewModel
    {
    }
}
