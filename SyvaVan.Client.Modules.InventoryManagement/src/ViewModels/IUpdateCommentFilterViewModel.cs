namespace SyvaVan.Client.Modules.InventoryManagement.ViewModels
{
    /// <summary>
    /// What UpdateCommentFilterViewModel offers to its view.
    /// </summary>
    public interface IUpdateCommentFilterViewModel
    {
    }
}
