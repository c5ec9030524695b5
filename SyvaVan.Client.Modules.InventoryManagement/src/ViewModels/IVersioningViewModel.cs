namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What VersioningViewModel offers to its view.
    /// </summary>
    public interface IVersioningViewModel
    {
    }
}
