namespace SyvaVan.Client.Modules.IAP.ViewModels
{
    /// <summary>
    /// Adds or edits the batch information of a pack item.
    /// </summary>
    public interface IAddEditBatchInfoViewModel
    {
    }
}
