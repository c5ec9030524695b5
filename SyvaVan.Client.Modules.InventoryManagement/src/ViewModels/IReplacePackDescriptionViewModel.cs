namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What ReplacePackDescriptionViewModel offers to its view.
    /// </summary>
    public interface IReplacePackDescriptionViewModel
    {
    }
}
